// Stand-in for the company's REST backend: workers, clients, projects, notifications, device connections
// and expense reports, computed from the environment's in-memory state (Store.cs).
using System.Globalization;

namespace QuataTix.Backend;

public static partial class BackendServer
{
    record GpsIn(double Latitude, double Longitude, string SourceIp, string SourceApp, bool IsManual);
    record ProjectIn(int Id, string ProjectId, int ClientId, int AssignedToWorkerId, string Name, string Description, int? Completion,
        DateTime? Start, DateTime? Deadline, int Enabled, int Priority, byte IsFixedCost);
    record DeviceIn(string ConnectionId, bool IsConnected);
    record AckIn(int AcknowledgementId, bool IsAcknowledged, int? DeviceTypeId);

    static void MapCompany(RouteGroupBuilder auth)
    {
        // Inside the office radius and not checked in today: check in (auto check-in on) or ask the app to prompt.
        auth.MapPost("workers/gps", (HttpContext c, GpsIn m) =>
        {
            var (t, w) = (T(c), W(c));
            bool isIn = Distance(m.Latitude, m.Longitude, t.Office.Latitude, t.Office.Longitude) <= t.Office.RadiusMeters;
            bool checkedIn = t.Checks.Any(x => x.WorkerId == w.Id && x.Date == DateTime.Today && x.Type == "in"), auto = isIn && !checkedIn && w.AutoCheckIn && !m.IsManual;
            if (auto)
            {
                AddCheck(t, w, "in", t.Locations[0].Id, m.SourceIp, m.SourceApp, m.Latitude, m.Longitude, 1);
                var sheet = t.DaySheet(w, DateTime.Today);
                if (sheet.Started == "" && sheet.StatusId == 1) sheet.Started = DateTime.Now.ToString("h:mm tt", Inv);
            }
            return Ok(new { isCheckedIn = checkedIn || auto, isIn, isPrompt = isIn && !checkedIn && !auto });
        });
        auth.MapGet("workers/gps/auto", (HttpContext c) => Ok(W(c).AutoCheckIn = !W(c).AutoCheckIn));
        auth.MapGet("workers/current-worker", (HttpContext c) =>
        {
            var w = W(c);
            return Ok(new
            {
                w.Id, workertypeId = w.IsManager ? 1 : 2, w.Name, w.Email, w.Phone, company = c.GetRouteValue("environment"), w.Title, w.Department,
                enabled = 1, isDeleted = "0", isAutoCheckIn = w.AutoCheckIn ? 1 : 0, modified = DateTimeOffset.Now
            });
        });

        auth.MapGet("clients", (HttpContext c) => Ok(T(c).Clients.OrderBy(x => x.Name)));

        auth.MapPost("deviceconnections/submit", (HttpContext c, DeviceIn m) =>
        {
            if (string.IsNullOrWhiteSpace(m.ConnectionId)) return Fail(400, "The connection id is missing.");
            T(c).DeviceConnections[W(c).Id] = new DeviceConnection(m.ConnectionId, m.IsConnected, DateTime.Now);
            return Ok(m);
        });

        auth.MapPost("notifications/submit-acknowledgement", (HttpContext c, AckIn m) =>
        {
            var (t, w) = (T(c), W(c));
            var n = t.Notifications.FirstOrDefault(x => x.Id == m.AcknowledgementId && x.WorkerId == w.Id);
            if (n == null) return Fail(404, "This notification was not found.");
            (n.IsAcknowledged, n.AcknowledgedOnDeviceTypeId) = (m.IsAcknowledged, m.DeviceTypeId);
            return Ok(t.Notifications.Where(x => x.WorkerId == w.Id).OrderByDescending(x => x.CreatedAt).Select(x => new
            {
                x.Id, x.EventId, x.EventName, sentBy = t.Workers.FirstOrDefault(s => s.Id == x.SentById)?.Name, x.SentById, x.CreatedAt,
                x.Subject, x.Message, x.ObjectId, x.IsAcknowledged
            }));
        });

        auth.MapGet("projects", (HttpContext c) => Ok(T(c).Projects.Where(p => p.Enabled == 1).OrderByDescending(p => p.Modified).Select(p => ProjectView(T(c), p))));
        auth.MapGet("projects/{id:int}", (HttpContext c, int id) =>
            T(c).Projects.FirstOrDefault(p => p.Id == id) is Project p ? Ok(ProjectView(T(c), p)) : Fail(404, "This project was not found."));
        auth.MapGet("projects/get-simple-list-by-client/{clientId:int}", (HttpContext c, int clientId) =>
            Ok(T(c).Projects.Where(p => p.ClientId == clientId && p.Enabled == 1).Select(p => new { p.Id, projectName = p.Name })));
        auth.MapGet("projects/get-other-activities", (HttpContext c) => Ok(T(c).OtherActivities));
        auth.MapPost("projects/create", (HttpContext c, ProjectIn m) => SaveProject(c, m, true));
        auth.MapPost("projects/update", (HttpContext c, ProjectIn m) => SaveProject(c, m, false));
    }

    static double Distance(double lat1, double lon1, double lat2, double lon2)
    {
        double R(double deg) => deg * Math.PI / 180;
        double a = Math.Pow(Math.Sin(R(lat2 - lat1) / 2), 2) + Math.Cos(R(lat1)) * Math.Cos(R(lat2)) * Math.Pow(Math.Sin(R(lon2 - lon1) / 2), 2);
        return 2 * 6371000 * Math.Asin(Math.Sqrt(a));
    }

    static IResult SaveProject(HttpContext c, ProjectIn m, bool create)
    {
        var (t, w) = (T(c), W(c));
        if (!w.IsManager) return Fail(403, "Only managers can create or change projects.");
        var p = create ? new Project { Id = t.NextId() } : t.Projects.FirstOrDefault(x => x.Id == m.Id);
        int assignee = m.AssignedToWorkerId == 0 ? w.Id : m.AssignedToWorkerId;
        string code = !string.IsNullOrWhiteSpace(m.ProjectId) ? m.ProjectId.Trim() : p?.ProjectId ?? $"P-{p?.Id}";
        string error = p == null ? "This project was not found."
            : string.IsNullOrWhiteSpace(m.Name) ? "The project needs a name."
            : !t.Clients.Any(x => x.Id == m.ClientId) ? "This client is not known."
            : !t.Workers.Any(x => x.Id == assignee) ? "The assigned worker is not known."
            : m.Completion is < 0 or > 100 ? "The completion must be between 0 and 100."
            : t.Projects.Any(x => x != p && string.Equals(x.ProjectId, code, StringComparison.OrdinalIgnoreCase)) ? $"A project with the id {code} already exists."
            : null;
        if (error != null) return Fail(p == null ? 404 : 400, error);
        (p.ProjectId, p.Name, p.Description, p.ClientId, p.AssignedToWorkerId, p.Completion) = (code, m.Name.Trim(), m.Description, m.ClientId, assignee, m.Completion ?? 0);
        (p.Start, p.Deadline, p.Priority, p.IsFixedCost, p.Enabled, p.Modified) = (m.Start, m.Deadline, m.Priority, m.IsFixedCost, create ? 1 : m.Enabled, DateTime.Now);
        if (create) t.Projects.Add(p);
        return Ok(new { p.Id, projectId = p.ProjectId });
    }

    static object ProjectView(Tenant t, Project p) => new
    {
        p.Id, p.Name, p.ProjectId, p.ClientId, projectName = p.Name, p.Description, p.Enabled, p.Priority, priorityId = p.Priority, p.Completion,
        assignedToWorkerName = t.Workers.FirstOrDefault(w => w.Id == p.AssignedToWorkerId)?.Name, p.AssignedToWorkerId, deadLine = p.Deadline, p.Modified,
        timeAttendanceDetailsMinuteTotal = t.TimeSheets.SelectMany(s => s.Details).Where(d => d.ProjectId == p.Id).Sum(d => d.Hours * 60 + d.Minutes)
    };

    static void MapExpenses(RouteGroupBuilder auth)
    {
        auth.MapGet("expense-types", (HttpContext c) => Ok(T(c).ExpenseTypes.Where(x => x.ShowOnListing == 1)));
        auth.MapGet("expense-locales", (HttpContext c) => Ok(T(c).ExpenseLocales));
        auth.MapGet("expenses/payment-sources", (HttpContext c) => Ok(T(c).PaymentSources));
        auth.MapGet("expenses/get-kilometer-calculation-rate", (HttpContext c) => Ok(T(c).KilometerRate));

        // type: "open" or "submitted" (anything else: all); pages count from 1.
        auth.MapGet("expenses/paged", (HttpContext c, string type, int? pageSize, int? page, bool? sortReceiptsAscending) =>
        {
            var (t, w) = (T(c), W(c));
            var reports = t.ExpenseReports.Where(r => r.WorkerId == w.Id && (type is not ("open" or "submitted") || r.Status == type)).OrderByDescending(r => r.Id).AsEnumerable();
            if (pageSize > 0) reports = reports.Skip((Math.Max(page ?? 1, 1) - 1) * pageSize.Value).Take(pageSize.Value);
            return Ok(reports.Select(r => new
            {
                reportId = r.Id, r.Label, r.Status, totalAmount = r.Entries.Sum(e => e.TotalAmount),
                dateStart = r.Entries.Min(e => e.ExpenseDate), dateEnd = r.Entries.Max(e => e.ExpenseDate), worker = new { w.Id, w.Name, w.Email },
                entries = (sortReceiptsAscending == true ? r.Entries.OrderBy(e => e.ExpenseDate) : r.Entries.OrderByDescending(e => e.ExpenseDate)).Select(e => new
                {
                    e.Id, e.ReportId, e.ExpenseDate, e.TotalAmount, e.Kilometer, e.Description,
                    client = t.Clients.FirstOrDefault(x => x.Id == e.ClientId), expenseType = TypeView(t, e)
                })
            }));
        });

        auth.MapGet("expenses/{id:int}", (HttpContext c, int id) =>
        {
            var r = T(c).ExpenseReports.FirstOrDefault(x => x.WorkerId == W(c).Id && x.Entries.Any(e => e.Id == id));
            if (r == null) return Fail(404, "This expense was not found.");
            var e = r.Entries.First(x => x.Id == id);
            return Ok(new
            {
                expenseId = e.Id, detailId = e.Id, e.ReportId, reportLabel = r.Label, e.ExpenseDate, e.TotalAmount, e.TotalOriginalAmount, e.Kilometer,
                e.Description, e.ClientId, e.ProjectId, e.PaymentSourceId, e.LocaleId, e.Hst, e.LocalTaxApplied, e.FileReceipt, e.FileReceiptPath, expenseType = TypeView(T(c), e)
            });
        });

        auth.MapPost("expenses", (Delegate)((HttpContext c) => SaveExpense(c, "new")));
        auth.MapPost("expenses/entry", (Delegate)((HttpContext c) => SaveExpense(c, "entry")));
        auth.MapPut("expenses/entry", (Delegate)((HttpContext c) => SaveExpense(c, "update")));

        auth.MapGet("expenses/submit-for-approval/{reportId:int}", (HttpContext c, int reportId) =>
        {
            var r = T(c).ExpenseReports.FirstOrDefault(x => x.Id == reportId && x.WorkerId == W(c).Id);
            if (r == null) return Fail(404, "This expense report was not found.");
            if (r.Status != "open") return Fail(409, $"This expense report is already {r.Status}.");
            r.Status = "submitted";
            return Ok(new { reportId = r.Id, r.Status });
        });
    }

    static object TypeView(Tenant t, ExpenseEntry e) => t.ExpenseTypes.Where(x => x.Id == e.ExpenseTypeId).Select(x => new { x.Id, x.Name, x.Enabled }).FirstOrDefault();

    // The form's fields are named after ExpenseEntrySubmitModel's properties (ExpenseTypeId for the type); a file part is the receipt.
    static async Task<IResult> SaveExpense(HttpContext c, string mode)
    {
        var (t, w) = (T(c), W(c));
        if (!c.Request.HasFormContentType) return Fail(400, "The expense must be sent as a multipart form.");
        var f = await c.Request.ReadFormAsync();
        decimal? D(string key) => decimal.TryParse(f[key], NumberStyles.Number, Inv, out var d) ? d : null;
        int? I(string key) => int.TryParse(f[key], out var i) && i > 0 ? i : null;

        var report = mode switch
        {
            "new" => new ExpenseReport { Id = t.NextId(), WorkerId = w.Id, Label = f["ReportLabel"].ToString().Trim() },
            "entry" => t.ExpenseReports.FirstOrDefault(r => r.Id == I("ReportId") && r.WorkerId == w.Id),
            _ => t.ExpenseReports.FirstOrDefault(r => r.WorkerId == w.Id && r.Entries.Any(e => e.Id == I("ExpenseId"))),
        };
        if (report == null) return Fail(404, mode == "entry" ? "This expense report was not found." : "This expense was not found.");
        if (report.Status != "open") return Fail(409, $"This expense report is {report.Status} and can no longer be changed.");
        var entry = mode == "update" ? report.Entries.First(e => e.Id == I("ExpenseId")) : new ExpenseEntry { Id = t.NextId(), ReportId = report.Id };

        var type = t.ExpenseTypes.FirstOrDefault(x => x.Id == I("ExpenseTypeId") && x.Enabled == 1);
        int? client = I("ClientId"), project = I("ProjectId"), source = I("PaymentSourceId"), locale = I("LocaleId");
        decimal km = D("Kilometer") ?? 0, amount = D("TotalAmount") ?? 0;
        if (amount == 0 && km > 0) amount = Math.Round(km * t.KilometerRate, 2);
        bool dated = DateTime.TryParse(f["ExpenseDate"], Inv, DateTimeStyles.None, out var date);
        string error = report.Label == "" ? "The new expense report needs a label."
            : !dated ? "The expense date is missing or not valid."
            : type == null ? "The expense type is not known."
            : !t.Clients.Any(x => x.Id == client) ? "The client is not known."
            : project != null && !t.Projects.Any(x => x.Id == project) ? "The project is not known."
            : !t.PaymentSources.Any(x => x.Id == source) ? "The payment source is not known."
            : locale != null && !t.ExpenseLocales.Any(x => x.Id == locale) ? "The locale is not known."
            : km < 0 || amount <= 0 ? "The amount must be greater than zero."
            : null;
        if (error != null) return Fail(400, error);

        (entry.ExpenseDate, entry.ExpenseTypeId, entry.ClientId, entry.ProjectId, entry.PaymentSourceId, entry.LocaleId) = (date, type.Id, client.Value, project, source.Value, locale);
        (entry.Kilometer, entry.TotalAmount, entry.TotalOriginalAmount, entry.Hst) = (km, amount, D("TotalOriginalAmount") ?? amount, D("Hst"));
        (entry.Description, entry.LocalTaxApplied) = (f["Description"].ToString(), (byte)(f["LocalTaxApplied"] == "1" ? 1 : 0));
        if (f.Files.FirstOrDefault() is IFormFile file && file.Length > 0)
            (entry.FileReceipt, entry.FileReceiptPath) = (file.FileName, $"receipts/{report.Id}/{entry.Id}/{Path.GetFileName(file.FileName)}");
        if (mode == "new") t.ExpenseReports.Add(report);
        if (mode != "update") report.Entries.Add(entry);
        return Ok(new { reportId = report.Id, expenseId = entry.Id });
    }
}
