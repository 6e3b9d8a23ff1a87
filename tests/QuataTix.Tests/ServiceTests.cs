/*
 * Calls the app's service classes directly against the backend over HTTP, each test first signing
 * in to a new environment as the app does, so later calls carry that session's token. Tests walk
 * through time sheets, check-ins, GPS and auto check-in, projects, clients, expenses,
 * notifications and device connections, then the failure paths: a refused login, a refused post,
 * an error page with no JSON body and an expired token. Some tests reach into the backend's tenant
 * data to change or read state the services do not expose.
 */
using System.Globalization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using QuataTix.Backend;
using QuataTix.Helpers;
using QuataTix.Models;
using QuataTix.Models.Helpers;
using QuataTix.Models.Workers;
using QuataTix.Services;
using QuataTix.Services.Auth;
using Xunit;

namespace QuataTix.Tests;

/// <summary>The app's service classes against the backend stand-in, signed in as the app does.</summary>
public class ServiceTests
{
    const string Manager = "maria.manager@quatatix.example", Worker = "ben.worker@quatatix.example";

    /// <summary>
    /// Starts the backend if needed and signs in; the environment is returned so a test can reach
    /// the same tenant afterward.
    /// </summary>
    static async Task<string> SignIn(string email = Worker, string password = "Worker#2024")
    {
        TestBackend.EnsureStarted();
        var env = TestBackend.NewEnvironment();
        Assert.Equal("success", await Authentication.Authenticate(env, email, password));
        return env;
    }

    /// <summary>
    /// Same date filter as the app uses: the day at midnight in invariant culture.
    /// </summary>
    static Task<List<TimeSheetListModel>> ReadDay(DateTime day) => TimeSheetsService.Read(new ReadModel
    {
        Filters = new[] { new FilterModel { Name = "date", Values = new[] { day.ToString("M/d/yyyy h:mm:ss tt", CultureInfo.InvariantCulture) } } }
    });

    [Fact]
    public async Task TimeSheets()
    {
        await SignIn();
        var today = DateTime.Today;
        Assert.Equal("success", await TimeSheetsService.CheckInOut(new TimeSheetCheckSubmitModel { Type = "in", LocationId = 1, SourceApp = "mobile", SourceIp = "10.1.1.5" }));
        Assert.Equal("success", await TimeSheetsService.CreateDailyTimeSheet(new TimeSheetListSubmitModel { Date = today, Started = "8:05 AM", Finished = "" }));

        var sheet = Assert.Single(await ReadDay(today));
        // A new sheet has status 1 and keeps the empty finish time as given.
        Assert.Equal(("8:05 AM", "", 1), (sheet.TimeStarted, sheet.TimeFinished, sheet.StatusId));
        Assert.Equal("success", await TimeSheetsService.UpdateDailyTimeSheet(new TimeSheetListSubmitModel { Id = sheet.Id, Date = today, Started = "8:05 AM", Finished = "4:30 PM" }));
        Assert.Equal("success", await TimeSheetsService.CreateTimeSheetRecord(new TimeSheetRecordSubmitModel { ProjectId = 103, DurationHours = 1, DurationMinutes = 30, Description = "Setup", TimeAttendanceDate = today }));
        sheet = Assert.Single(await ReadDay(today));
        // The record of 1 hour 30 minutes adds 1 × 60 + 30 = 90 allocated minutes to the day's
        // sheet.
        Assert.Equal(("4:30 PM", 90), (sheet.TimeFinished, sheet.TotalAllocatedTimeInMinutes));
        var detail = Assert.Single(sheet.TimeSheetDetails);
        Assert.Equal(("Contoso Dental", "P-103"), (detail.ClientName, detail.ProjectUniqueId));
        Assert.Equal("success", await TimeSheetsService.UpdateTimeSheetRecord(new TimeSheetRecordSubmitModel { Id = detail.Id, ProjectId = 901, DurationHours = 2 }));
        // The update sets 2 hours and no minutes, so the total becomes 2 × 60 = 120.
        Assert.Equal(120, (await ReadDay(today))[0].TotalAllocatedTimeInMinutes);

        var checks = await TimeSheetsService.GetCheckInOut(today);
        Assert.Equal(1, checks.CheckIn.LocationId);
        // Before a check-out, only the check-in side is filled.
        Assert.Null(checks.CheckOut);
        Assert.Equal("success", await TimeSheetsService.UpdateCheckInOut(new TimeSheetCheckSubmitModel { Id = checks.CheckIn.Id, Type = "in", LocationId = 2 }));
        Assert.Equal("success", await TimeSheetsService.CheckInOut(new TimeSheetCheckSubmitModel { Type = "out" }));
        checks = await TimeSheetsService.GetCheckInOut(today);
        // Updating the check-in to location id 2 shows up as Home, which matches Home's place in
        // the list of locations.
        Assert.Equal(("Home", "out"), (checks.CheckIn.Location.Name, checks.CheckOut.Type));
        Assert.Equal(new[] { "Office", "Home", "Client" }, (await TimeSheetsService.GetLocations()).Select(l => l.Name));

        Assert.Equal("success", await TimeSheetsService.SubmitForApproval(today));
        // The weeks returned must include the one that spans today.
        Assert.Contains(await TimeSheetsService.GetWeeks(2), w => w.WeekFirstDay <= today && today <= w.WeekLastDay);
    }

    [Fact]
    public async Task Workers()
    {
        await SignIn();
        var me = await WorkerService.GetCurrent();
        Assert.Equal(("Ben Worker", (byte?)0), (me.Name, me.IsAutoCheckIn));
        var office = new WorkerGpsSubmitModel { Latitude = 45.5018, Longitude = -73.5672, SourceApp = "mobile" };
        var away = await WorkerService.CreateGps(new WorkerGpsSubmitModel { Latitude = 45.60, Longitude = -73.70 });
        // A position away from the office gives no inside, no check-in and no prompt.
        Assert.Equal((false, false, false), (away.IsIn, away.IsCheckedIn, away.IsPrompt));
        var near = await WorkerService.CreateGps(office);
        // Near the office with auto check-in off, the worker is inside and is prompted, but not
        // checked in.
        Assert.Equal((true, false, true), (near.IsIn, near.IsCheckedIn, near.IsPrompt));

        // The toggle returns the new setting: true here, false on the second call at the end.
        Assert.True(await WorkerService.ToggleAutoCheckIn());
        near = await WorkerService.CreateGps(office);
        // With auto check-in on, the same position checks the worker in, so no prompt is needed.
        Assert.Equal((true, true, false), (near.IsIn, near.IsCheckedIn, near.IsPrompt));
        var checks = await TimeSheetsService.GetCheckInOut(DateTime.Today);
        // The automatic check-in is flagged as automatic and stored at location id 1.
        Assert.Equal(((byte?)1, (byte?)1, (int?)1), (checks.IsAutoCheckIn, checks.CheckIn.IsAutoCheckIn, checks.CheckIn.LocationId));
        Assert.False(await WorkerService.ToggleAutoCheckIn());
    }

    [Fact]
    public async Task Projects()
    {
        // The manager account is the one authorized to create and change projects.
        await SignIn(Manager, "Manager#2024");
        Assert.True(Authentication.IsUserAuthorized());
        Assert.Equal(new[] { "Network upgrade", "Backup service" }, (await ProjectsService.GetClientProjects(11)).Select(p => p.ProjectName));
        Assert.Contains(await ProjectsService.GetOtherActivities(), a => a.Name == "Training");
        Assert.Equal("success", await ProjectsService.CreateProject(new ProjectSubmitModel { ProjectId = "P-200", Name = "Phone system", ClientId = 13, Completion = 5 }));
        var created = (await ProjectsService.Get()).Single(p => p.ProjectId == "P-200");
        // A new project is assigned to the signed-in manager.
        Assert.Equal(("Maria Manager", 13), (created.AssignedToWorkerName, created.ClientId));
        Assert.Equal("success", await ProjectsService.UpdateProject(new ProjectSubmitModel { Id = created.Id, ProjectId = "P-200", Name = "VoIP system", ClientId = 13, Enabled = 1 }));
        Assert.Equal("VoIP system", (await ProjectsService.Get(created.Id)).ProjectName);
    }

    [Fact]
    public async Task Clients()
    {
        await SignIn();
        // The client list comes back in this order.
        Assert.Equal(new[] { "Contoso Dental", "Fabrikam Logistics", "Northwind Traders" }, (await ClientsService.GetList()).Select(c => c.Name));
    }

    static MultipartFormDataContent ExpenseForm(params (string Name, string Value)[] fields)
    {
        var form = new MultipartFormDataContent();
        // Each pair becomes a text part named by its field, as a form post sends it.
        foreach (var (name, value) in fields) form.Add(new StringContent(value), name);
        return form;
    }

    [Fact]
    public async Task Expenses()
    {
        await SignIn();
        Assert.Contains(await ExpensesService.GetExpenseTypes(), t => t.Name == "Mileage");
        Assert.Equal("QC", (await ExpensesService.GetExpenseLocales()).Single(l => l.IsHomeLocale == 1).Shortname);
        Assert.Equal(2, (await ExpensesService.GetExpensePaymentSources()).Count);
        // The kilometre rate drives the mileage amounts below.
        Assert.Equal(0.61m, await ExpensesService.GetKilometerCalculationRate());

        var form = ExpenseForm(("ReportLabel", "Client visit"), ("ExpenseDate", "2025-03-03"), ("ExpenseTypeId", "22"), ("Kilometer", "100"),
            ("ClientId", "11"), ("PaymentSourceId", "41"), ("Description", "Drive to site"));
        form.Add(new ByteArrayContent(new byte[] { 1, 2, 3 }), "FileReceipt", "receipt.jpg");
        // The `true` form starts a new report from ReportLabel; 100 km at 0.61 gives a total of
        // 61.
        Assert.Equal("success", await ExpensesService.SubmitExpense(form, true));
        var report = Assert.Single(await ExpensesService.GetExpenseReports("open", 10, 1));
        Assert.Equal(("Client visit", 61m), (report.Label, report.TotalAmount));
        // The `false` form adds an entry to the report named by ReportId.
        Assert.Equal("success", await ExpensesService.SubmitExpense(ExpenseForm(("ReportId", report.ReportId.ToString()), ("ExpenseDate", "2025-03-04"),
            ("ExpenseTypeId", "21"), ("TotalAmount", "18.50"), ("ClientId", "11"), ("PaymentSourceId", "42")), false));

        // The first entry is the mileage entry, the only one that has a receipt.
        var entryId = report.Entries[0].Id;
        var entry = await ExpensesService.GetExpense(entryId);
        Assert.Equal(("Mileage", "receipt.jpg", report.ReportId), (entry.ExpenseType.Name, entry.FileReceipt, entry.ReportId));
        Assert.Equal("success", await ExpensesService.UpdateExpense(ExpenseForm(("ExpenseId", entryId.ToString()), ("ExpenseDate", "2025-03-03"),
            ("ExpenseTypeId", "22"), ("Kilometer", "50"), ("ClientId", "12"), ("PaymentSourceId", "41"))));
        // Halving the distance to 50 km gives 50 × 0.61 = 30.5.
        Assert.Equal(30.5m, (await ExpensesService.GetExpense(entryId)).TotalAmount);

        Assert.Equal("success", await ExpensesService.SubmitExpenseForApproval(report.ReportId));
        Assert.Empty(await ExpensesService.GetExpenseReports("open", 10, 1));
        // Once submitted, the report leaves the open list; its total is 30.5 + 18.50 = 49.
        Assert.Equal(49m, Assert.Single(await ExpensesService.GetExpenseReports("submitted", 10, 1)).TotalAmount);
    }

    [Fact]
    public async Task Notifications()
    {
        await SignIn();
        var list = await NotificationsService.SubmitAcknowledgement(new NotificationModel { Id = 501 }, true, 1);
        // After acknowledging 501, the returned list puts 502 first and marks only 501 as
        // acknowledged.
        Assert.Equal(new[] { 502, 501 }, list.Select(n => n.Id));
        Assert.Equal((true, false, "Maria Manager"), (list[1].IsAcknowledged, list[0].IsAcknowledged, list[1].SentBy));
    }

    [Fact]
    public async Task DeviceConnection()
    {
        var env = await SignIn();
        Assert.Equal("success", await new DeviceConnectionService().SubmitConnection(new DeviceConnectionModel { ConnectionId = "hub-42", IsConnected = true }));
        // The backend keeps the connection in the tenant's record under key 2.
        Assert.Equal("hub-42", BackendServer.Tenant(env).DeviceConnections[2].ConnectionId);
    }

    [Fact]
    public async Task SignInExtras()
    {
        var env = await SignIn();
        Assert.True(Authentication.IsActiveTokenValid());
        Assert.False(Authentication.IsUserAuthorized());
        // Reset succeeds only for an email the tenant knows.
        Assert.Equal("success", await Authentication.Reset(env, Worker));
        Assert.Equal("fail", await Authentication.Reset(env, "nobody@quatatix.example"));
        // Making the worker a manager and signing in again is what makes IsUserAuthorized turn
        // true below.
        BackendServer.Tenant(env).Workers.Single(w => w.Email == Worker).IsManager = true;
        Assert.Equal("success", await Authentication.Authenticate(env, Worker, "Worker#2024"));
        var oldToken = SxAppConfig.ActiveUser.Token;
        Assert.Equal("success", await Authentication.RefreshToken());
        // A refresh must issue a new token and keep later calls working.
        Assert.NotEqual(oldToken, SxAppConfig.ActiveUser.Token);
        Assert.True(Authentication.IsUserAuthorized());
        Assert.NotNull(await ClientsService.GetList());
        Assert.Contains(await Authentication.GetModules(), m => m.Name == "Time Sheets" && m.Enabled == 1);
        Assert.Equal("2.4.1", (await Authentication.GetVersion()).MobileVersionAndroid);
    }

    [Fact]
    public async Task RefusedLoginReturnsFail()
    {
        TestBackend.EnsureStarted();
        Assert.Equal("fail", await Authentication.Authenticate(TestBackend.NewEnvironment(), Worker, "wrong password"));
    }

    [Fact]
    public async Task RefusedPostHandsBackTheMessage()
    {
        await SignIn();
        // A refused post hands back the backend's own message in place of "success".
        Assert.Equal("Only managers can create or change projects.",
            await ProjectsService.CreateProject(new ProjectSubmitModel { Name = "Side project", ClientId = 11 }));
    }

    [Fact]
    public async Task ErrorPageWithoutJsonHandsBackItsReason()
    {
        await SignIn();
        // Port 0 lets the system choose a free port; Urls gives the bound address after
        // StartAsync.
        var gateway = WebApplication.Create(new[] { "--urls", "http://127.0.0.1:0" });
        gateway.Run(c => { c.Response.StatusCode = 502; return c.Response.WriteAsync("<html><body>Bad Gateway</body></html>"); });
        await gateway.StartAsync();
        string api = System.Environment.GetEnvironmentVariable("QUATATIX_API_URL");
        // The services are pointed at the gateway through this variable; the finally block
        // restores it so later tests reach the backend again.
        System.Environment.SetEnvironmentVariable("QUATATIX_API_URL", gateway.Urls.First() + "/{0}/");
        try
        {
            // With no JSON in the error page, each service hands back the status reason, Bad
            // Gateway.
            Assert.Equal("Bad Gateway", await new DeviceConnectionService().SubmitConnection(new DeviceConnectionModel()));
            Assert.Equal("Bad Gateway", await ExpensesService.SubmitExpenseForApproval(1));
            Assert.Equal("Bad Gateway", await ProjectsService.UpdateProject(new ProjectSubmitModel()));
            Assert.Equal("Bad Gateway", await TimeSheetsService.UpdateCheckInOut(new TimeSheetCheckSubmitModel()));
        }
        finally
        {
            System.Environment.SetEnvironmentVariable("QUATATIX_API_URL", api);
            await gateway.StopAsync();
        }
    }

    [Fact]
    public async Task ExpiredTokenGetsTheEmptyAnswer()
    {
        var env = await SignIn();
        // Once the token is refused, reads come back null or empty and a refresh fails.
        TestBackend.ExpireSignIn(env);
        Assert.Null(await ClientsService.GetList());
        Assert.Null(await WorkerService.GetCurrent());
        Assert.Empty(await TimeSheetsService.Read(new ReadModel()));
        Assert.Empty(await TimeSheetsService.GetWeeks(0));
        Assert.Equal("fail", await Authentication.RefreshToken());
    }
}
