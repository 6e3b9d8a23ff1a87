// Stand-in for the company's REST backend: the routes the app's services call, under /{environment}/api/.
// Answers are computed from the request and the environment's in-memory state (Store.cs).
using System.Globalization;
using Microsoft.AspNetCore.Http.Json;

namespace QuataTix.Backend;

public static partial class BackendServer
{
    static readonly string[] StatusNames = { "", "open", "submitted", "approved" };
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        builder.Services.Configure<JsonOptions>(o => o.SerializerOptions.PropertyNameCaseInsensitive = true);
        builder.Services.Configure<RouteHandlerOptions>(o => o.ThrowOnBadRequest = true);
        var app = builder.Build();

        app.Use(async (c, next) =>
        {
            try { await next(c); }
            catch (BadHttpRequestException e) when (!c.Response.HasStarted)
            {
                c.Response.StatusCode = 400;
                await c.Response.WriteAsJsonAsync(new { message = "The request could not be read: " + e.Message });
            }
        });
        app.UseStatusCodePages(async s => await s.HttpContext.Response.WriteAsJsonAsync(new { message = $"No such resource ({s.HttpContext.Response.StatusCode})." }));

        // Each environment's requests run one at a time against its state.
        var api = app.MapGroup("/{environment}/api").AddEndpointFilter(async (c, next) =>
        {
            var t = Store.Get((string)c.HttpContext.GetRouteValue("environment"));
            c.HttpContext.Items["tenant"] = t;
            await t.Gate.WaitAsync();
            try { return await next(c); }
            finally { t.Gate.Release(); }
        });
        var auth = api.MapGroup("").AddEndpointFilter(async (c, next) =>
        {
            var t = T(c.HttpContext);
            var s = t.SignIns.GetValueOrDefault(Token(c.HttpContext));
            if (s == null) return Fail(401, "You are not signed in.");
            if (s.Expires <= DateTime.Now) return Fail(401, "Your sign-in has expired. Please sign in again.");
            c.HttpContext.Items["worker"] = t.Workers.First(w => w.Id == s.WorkerId);
            return await next(c);
        });

        MapSignIn(api, auth);
        MapTimeSheets(auth);
        MapCompany(auth);
        MapExpenses(auth);
        return app;
    }

    /// <summary>The state of one environment, e.g. for a test that needs to expire a sign-in.</summary>
    public static Tenant Tenant(string environment) => Store.Get(environment);

    static Tenant T(HttpContext c) => (Tenant)c.Items["tenant"];
    static Worker W(HttpContext c) => (Worker)c.Items["worker"];
    static string Token(HttpContext c) => c.Request.Headers.Authorization.ToString() is var h && h.StartsWith("Bearer ") ? h[7..].Trim() : "";
    static IResult Fail(int status, string message) => Results.Json(new { message }, statusCode: status);
    static IResult Ok(object value) => Results.Json(value);
    static DateTime? Day(string s) => DateTime.TryParseExact(s, "yyyy-MM-dd", Inv, DateTimeStyles.None, out var d) ? d : null;
    static DateTime WeekStart(DateTime d) => d.Date.AddDays(-(((int)d.DayOfWeek + 6) % 7));

    record LoginIn(string Email, string Password);

    static void MapSignIn(RouteGroupBuilder api, RouteGroupBuilder auth)
    {
        Worker Find(HttpContext c, string email) => T(c).Workers.FirstOrDefault(w => string.Equals(w.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));
        IResult Signed(HttpContext c, Worker w)
        {
            var s = T(c).SignIn(w);
            return Ok(new { id = w.Id.ToString(), w.Email, s.Token, w.Name, w.IsManager, tokenExpirationDate = s.Expires });
        }

        api.MapPost("workers/authenticate", (HttpContext c, LoginIn m) =>
            Find(c, m.Email) is Worker w && w.Password == m.Password ? Signed(c, w) : Fail(401, "The email or password is not correct."));
        api.MapPost("workers/reset-password", (HttpContext c, LoginIn m) =>
        {
            if (Find(c, m.Email) is not Worker w) return Fail(404, "No worker has this email address.");
            T(c).PasswordResets.Add(w.Email);
            return Ok(new { message = $"A password reset link was sent to {w.Email}." });
        });
        auth.MapGet("workers/refresh-token", (HttpContext c) => { T(c).SignIns.Remove(Token(c)); return Signed(c, W(c)); });
        api.MapGet("modules", (HttpContext c) => Ok(T(c).Modules));
        api.MapGet("globals/versions", (HttpContext c) => Ok(T(c).Versions));
    }

    record SheetIn(int Id, DateTime Date, string Started, string Finished, int TimeOffInHours, int TimeOffInMinutes);
    record DetailIn(int Id, int ProjectId, int ClientId, int DurationHours, int DurationMinutes, short IsComplimentary,
        string Description, DateTime? TimeAttendanceDate, string WorkShift);
    record CheckIn(int Id, string Type, string SourceIp, string SourceApp, int? LocationId, double Latitude, double Longitude);
    record FilterIn(string Name, List<string> Values);
    record PageIn(bool IsAscending, int PageSize, int Page);
    record StatusIn(int? StatusId);
    record ReadIn(PageIn Pagination, List<FilterIn> Filters, StatusIn Filter);

    static void MapTimeSheets(RouteGroupBuilder auth)
    {
        auth.MapPost("time-sheets", (HttpContext c, SheetIn m) =>
        {
            var (t, w) = (T(c), W(c));
            if (t.TimeSheets.Any(s => s.WorkerId == w.Id && s.Date == m.Date.Date)) return Fail(409, $"A time sheet for {m.Date:MMM d, yyyy} already exists.");
            if (BadTimes(m) is string error) return Fail(400, error);
            var sheet = new TimeSheet { Id = t.NextId(), WorkerId = w.Id, Date = m.Date };
            t.TimeSheets.Add(Set(sheet, m));
            return Ok(new { sheet.Id });
        });
        auth.MapPut("time-sheets", (HttpContext c, SheetIn m) =>
        {
            var sheet = T(c).TimeSheets.FirstOrDefault(s => s.Id == m.Id && s.WorkerId == W(c).Id);
            if (sheet == null) return Fail(404, "This time sheet was not found.");
            if (Locked(sheet) is IResult locked) return locked;
            return BadTimes(m) is string error ? Fail(400, error) : Ok(new { Set(sheet, m).Id });
        });

        auth.MapPost("time-sheet-details", (HttpContext c, DetailIn m) => SaveDetail(c, m, null));
        auth.MapPut("time-sheet-details", (HttpContext c, DetailIn m) =>
            T(c).TimeSheets.FirstOrDefault(s => s.WorkerId == W(c).Id && s.Details.Any(d => d.Id == m.Id)) is TimeSheet sheet
                ? SaveDetail(c, m, sheet) : Fail(404, "This time sheet record was not found."));

        auth.MapPost("time-sheets/check-in-out", (HttpContext c, CheckIn m) =>
        {
            var (t, w, type) = (T(c), W(c), m.Type?.Trim().ToLowerInvariant());
            if (type != "in" && type != "out") return Fail(400, "The check type must be \"in\" or \"out\".");
            if (type == "in" && !t.Locations.Any(l => l.Id == m.LocationId)) return Fail(400, "Please select your current location.");
            if (t.Checks.Any(x => x.WorkerId == w.Id && x.Date == DateTime.Today && x.Type == type))
                return Fail(409, type == "in" ? "You have already checked in today." : "You have already checked out today.");
            return Ok(new { AddCheck(t, w, type, m.LocationId, m.SourceIp, m.SourceApp, m.Latitude, m.Longitude, 0).Id });
        });
        auth.MapPut("time-sheets/check-in-out", (HttpContext c, CheckIn m) =>
        {
            var check = T(c).Checks.FirstOrDefault(x => x.Id == m.Id && x.WorkerId == W(c).Id);
            if (check == null) return Fail(404, "This check in was not found.");
            if (!T(c).Locations.Any(l => l.Id == m.LocationId)) return Fail(400, "Please select your current location.");
            check.LocationId = m.LocationId;
            return Ok(new { check.Id });
        });
        auth.MapGet("time-sheets/check-in-out/{date}", (HttpContext c, string date) =>
        {
            var (t, w, day) = (T(c), W(c), Day(date));
            if (day == null) return Fail(400, "The date must be yyyy-MM-dd.");
            object View(string type) => t.Checks.Where(x => x.WorkerId == w.Id && x.Date == day && x.Type == type).Select(x => new
            {
                x.Id, x.WorkerId, x.Type, x.SourceIp, x.SourceApp, x.LocationId, location = t.Locations.FirstOrDefault(l => l.Id == x.LocationId), x.IsAutoCheckIn
            }).FirstOrDefault();
            return Ok(new { checkIn = View("in"), checkOut = View("out"), isAutoCheckIn = w.AutoCheckIn ? 1 : 0 });
        });

        auth.MapPost("time-sheets/read", (HttpContext c, ReadIn m) =>
        {
            var rows = T(c).TimeSheets.Where(s => s.WorkerId == W(c).Id);
            if (m.Filters?.FirstOrDefault(f => f.Name == "date")?.Values is List<string> values)
            {
                // The view sends "M/d/yyyy h:mm:ss tt"; one value is a day, two a range.
                var days = values.Select(v => DateTime.TryParseExact(v, "M/d/yyyy h:mm:ss tt", Inv, DateTimeStyles.None, out var d) ? d.Date : (DateTime?)null).ToList();
                if (days.Count == 0 || days.Contains(null)) return Fail(400, "The date filter could not be read.");
                rows = rows.Where(s => s.Date >= days.Min() && s.Date <= days.Max());
            }
            if (m.Filter?.StatusId is > 0) rows = rows.Where(s => s.StatusId == m.Filter.StatusId);
            var list = (m.Pagination?.IsAscending == true ? rows.OrderBy(s => s.Date) : rows.OrderByDescending(s => s.Date)).ToList();
            var page = m.Pagination is { PageSize: > 0 } p ? list.Skip((Math.Max(p.Page, 1) - 1) * p.PageSize).Take(p.PageSize) : list;
            return Ok(new { total = list.Count, data = page.Select(s => SheetView(T(c), s)) });
        });

        auth.MapGet("time-sheets/weeks/{statusId:int}", (HttpContext c, int statusId) =>
            Ok(T(c).TimeSheets.Where(s => s.WorkerId == W(c).Id && (statusId == 0 || s.StatusId == statusId))
                .Select(s => WeekStart(s.Date)).Distinct().OrderByDescending(d => d).Select(d => new
                {
                    name = $"Week {ISOWeek.GetWeekOfYear(d)}: {d:MMM d} - {d.AddDays(6):MMM d, yyyy}",
                    weekNumber = ISOWeek.GetWeekOfYear(d), weekFirstDay = d, weekLastDay = d.AddDays(6)
                })));

        // Submits the worker's open sheets of the week (Monday to Sunday) that holds the date.
        auth.MapGet("time-sheets/submit-for-approval/{date}", (HttpContext c, string date) =>
        {
            if (Day(date) is not DateTime day) return Fail(400, "The date must be yyyy-MM-dd.");
            var first = WeekStart(day);
            var open = T(c).TimeSheets.Where(s => s.WorkerId == W(c).Id && s.StatusId == 1 && s.Date >= first && s.Date < first.AddDays(7)).ToList();
            if (open.Count == 0) return Fail(409, $"There is no open time sheet in the week of {first:MMM d, yyyy}.");
            if (open.FirstOrDefault(s => s.Started == "" || s.Finished == "") is TimeSheet partial)
                return Fail(409, $"The time sheet of {partial.Date:MMM d, yyyy} needs a start and a finish time.");
            open.ForEach(s => s.StatusId = 2);
            return Ok(new { submitted = open.Count });
        });

        auth.MapGet("time-sheets/locations", (HttpContext c) => Ok(T(c).Locations));
    }

    static IResult Locked(TimeSheet s) => s.StatusId == 1 ? null : Fail(409, $"This time sheet is {StatusNames[s.StatusId]} and can no longer be changed.");

    static TimeSheet Set(TimeSheet s, SheetIn m)
    {
        (s.Started, s.Finished, s.TimeOffInHours, s.TimeOffInMinutes) = (m.Started ?? "", m.Finished ?? "", m.TimeOffInHours, m.TimeOffInMinutes);
        return s;
    }

    static string BadTimes(SheetIn m)
    {
        TimeSpan? Time(string v) => DateTime.TryParse(v, Inv, DateTimeStyles.NoCurrentDateDefault, out var d) ? d.TimeOfDay : null;
        if (!string.IsNullOrEmpty(m.Started) && Time(m.Started) == null) return $"The start time \"{m.Started}\" could not be read.";
        if (!string.IsNullOrEmpty(m.Finished) && Time(m.Finished) == null) return $"The finish time \"{m.Finished}\" could not be read.";
        return Time(m.Finished) < Time(m.Started) ? "The finish time is before the start time." : null;
    }

    static IResult SaveDetail(HttpContext c, DetailIn m, TimeSheet sheet)
    {
        var (t, w) = (T(c), W(c));
        var project = t.Projects.FirstOrDefault(p => p.Id == m.ProjectId);
        if (project == null && !t.OtherActivities.Any(a => a.Id == m.ProjectId)) return Fail(400, "This project or activity is not known.");
        if (m.DurationHours < 0 || m.DurationMinutes is < 0 or > 59 || m.DurationHours + m.DurationMinutes == 0) return Fail(400, "The duration must be greater than zero.");
        if (sheet == null && m.TimeAttendanceDate is DateTime day) sheet = t.DaySheet(w, day);
        if (sheet == null) return Fail(400, "The date of the time sheet is missing.");
        if (Locked(sheet) is IResult locked) return locked;
        var d = sheet.Details.FirstOrDefault(d => d.Id == m.Id);
        if (d == null) sheet.Details.Add(d = new TimeSheetDetail { Id = t.NextId() });
        (d.ProjectId, d.ClientId, d.Hours, d.Minutes) = (m.ProjectId, project?.ClientId ?? (m.ClientId > 0 ? m.ClientId : null), m.DurationHours, m.DurationMinutes);
        (d.IsComplimentary, d.Description, d.WorkShift) = (m.IsComplimentary, m.Description ?? "", string.IsNullOrEmpty(m.WorkShift) ? "Regular Hours" : m.WorkShift);
        return Ok(new { d.Id, timeAttendanceId = sheet.Id });
    }

    static object SheetView(Tenant t, TimeSheet s)
    {
        int billable = s.Details.Where(d => d.IsComplimentary == 0).Sum(d => d.Hours * 60 + d.Minutes);
        return new
        {
            s.Id, s.Date, timeStarted = s.Started, timeFinished = s.Finished, s.StatusId, status = CultureInfo.InvariantCulture.TextInfo.ToTitleCase(StatusNames[s.StatusId]),
            billableTimeInHours = billable / 60, billableTimeInMinutes = billable % 60, totalBillableTimeInMinutes = billable,
            s.TimeOffInHours, s.TimeOffInMinutes, totalTimeOffInMinutes = s.TimeOffInHours * 60 + s.TimeOffInMinutes,
            totalAllocatedTimeInMinutes = s.Details.Sum(d => d.Hours * 60 + d.Minutes), weekNumber = ISOWeek.GetWeekOfYear(s.Date),
            timeSheetDetails = s.Details.Select((d, i) => DetailView(t, s, d, i + 1)).ToList()
        };
    }

    static object DetailView(Tenant t, TimeSheet s, TimeSheetDetail d, int order)
    {
        var p = t.Projects.FirstOrDefault(x => x.Id == d.ProjectId);
        return new
        {
            d.Id, timeAttendanceId = s.Id, d.ClientId, clientName = t.Clients.FirstOrDefault(x => x.Id == d.ClientId)?.Name, d.ProjectId,
            projectUniqueId = p?.ProjectId ?? "", projectName = p?.Name ?? t.OtherActivities.FirstOrDefault(a => a.Id == d.ProjectId)?.Name, projectTaskName = "",
            timeSpentInHours = d.Hours, timeSpentInMin = d.Minutes, descriptionOfActivities = d.Description, complimentaryWork = d.IsComplimentary, d.WorkShift, displayOrder = order
        };
    }

    static Check AddCheck(Tenant t, Worker w, string type, int? location, string ip, string app, double lat, double lon, byte auto)
    {
        var check = new Check(t.NextId(), w.Id, DateTime.Today, DateTime.Now, type, ip, app, lat, lon, auto) { LocationId = location };
        t.Checks.Add(check);
        return check;
    }
}
