// Stand-in for the company's REST backend: the state of each environment (tenant), kept in memory.
// Every environment name gets its own fresh copy of seed.json on first use.
using System.Collections.Concurrent;
using System.Text.Json;

namespace QuataTix.Backend;

public static class Store
{
    static readonly ConcurrentDictionary<string, Lazy<Tenant>> tenants = new(StringComparer.OrdinalIgnoreCase);
    static readonly JsonSerializerOptions json = new(JsonSerializerDefaults.Web);

    public static string SeedPath { get; set; } = FindSeed();

    public static Tenant Get(string environment) =>
        tenants.GetOrAdd(environment.Trim(), _ => new Lazy<Tenant>(Load)).Value;

    static Tenant Load()
    {
        var t = JsonSerializer.Deserialize<Tenant>(File.ReadAllText(SeedPath), json);
        foreach (var s in t.TimeSheets) { s.Date = DateTime.Today.AddDays(-s.DaysAgo); s.Details ??= new(); }
        t.LastId = 10000;
        return t;
    }

    static string FindSeed()
    {
        foreach (var dir in new[] { AppContext.BaseDirectory, Path.GetDirectoryName(typeof(Store).Assembly.Location) })
            if (dir != null && File.Exists(Path.Combine(dir, "seed.json"))) return Path.Combine(dir, "seed.json");
        return Path.Combine(AppContext.BaseDirectory, "seed.json");
    }
}

public class Tenant
{
    public readonly SemaphoreSlim Gate = new(1, 1);
    public int LastId;
    public int NextId() => ++LastId;

    /// <summary>The worker's time sheet of that day, made when there is none yet.</summary>
    public TimeSheet DaySheet(Worker w, DateTime day)
    {
        var sheet = TimeSheets.FirstOrDefault(s => s.WorkerId == w.Id && s.Date == day.Date);
        if (sheet == null) TimeSheets.Add(sheet = new TimeSheet { Id = NextId(), WorkerId = w.Id, Date = day });
        return sheet;
    }

    public int TokenLifetimeDays { get; set; } = 7;
    public decimal KilometerRate { get; set; }
    public Office Office { get; set; }
    public Versions Versions { get; set; }
    public List<Worker> Workers { get; set; } = new();
    public List<Named> Clients { get; set; } = new();
    public List<Project> Projects { get; set; } = new();
    public List<Named> OtherActivities { get; set; } = new();
    public List<Named> Locations { get; set; } = new();
    public List<ExpenseType> ExpenseTypes { get; set; } = new();
    public List<ExpenseLocale> ExpenseLocales { get; set; } = new();
    public List<PaymentSource> PaymentSources { get; set; } = new();
    public List<Module> Modules { get; set; } = new();
    public List<Notification> Notifications { get; set; } = new();
    public List<TimeSheet> TimeSheets { get; set; } = new();

    public List<Check> Checks { get; } = new();
    public List<ExpenseReport> ExpenseReports { get; } = new();
    public Dictionary<string, SignInToken> SignIns { get; } = new();
    public Dictionary<int, DeviceConnection> DeviceConnections { get; } = new();
    public List<string> PasswordResets { get; } = new();

    public SignInToken SignIn(Worker w)
    {
        var s = new SignInToken(Convert.ToHexString(Guid.NewGuid().ToByteArray()).ToLowerInvariant(), w.Id, DateTime.Now.AddDays(TokenLifetimeDays));
        SignIns[s.Token] = s;
        return s;
    }
}

public class SignInToken(string token, int workerId, DateTime expires)
{
    public string Token { get; } = token;
    public int WorkerId { get; } = workerId;
    public DateTime Expires { get; set; } = expires;
}

public record Office(double Latitude, double Longitude, double RadiusMeters);
public record Versions(string MobileVersionAndroid, string MobileVersionIos);
public record Named(int Id, string Name);
public record Module(int Id, string Name, short Enabled);
public record ExpenseType(int Id, string Name, string Description, string GlAccountCode, int ShowOnListing, int Enabled);
public record PaymentSource(int Id, string Name, string Description, byte Reimbursable);
public record ExpenseLocale(int Id, string Name, byte IsHomeLocale, string Shortname, double? Localtax, double? Localtax2, double? Localtax3, double? Localtax4);

public class Worker
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Email { get; set; }
    public string Password { get; set; }
    public bool IsManager { get; set; }
    public bool AutoCheckIn { get; set; }
    public string Phone { get; set; }
    public string Title { get; set; }
    public string Department { get; set; }
}

public class Project
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string ProjectId { get; set; }
    public string Description { get; set; }
    public int ClientId { get; set; }
    public int AssignedToWorkerId { get; set; }
    public int Priority { get; set; }
    public int Completion { get; set; }
    public DateTime? Start { get; set; }
    public DateTime? Deadline { get; set; }
    public int Enabled { get; set; } = 1;
    public byte IsFixedCost { get; set; }
    public DateTime Modified { get; set; } = DateTime.Now;
}

public class Notification
{
    public int Id { get; set; }
    public int WorkerId { get; set; }
    public int EventId { get; set; }
    public string EventName { get; set; }
    public int SentById { get; set; }
    public DateTime CreatedAt { get; set; }
    public string Subject { get; set; }
    public string Message { get; set; }
    public string ObjectId { get; set; }
    public bool IsAcknowledged { get; set; }
    public int? AcknowledgedOnDeviceTypeId { get; set; }
}

public class TimeSheet
{
    DateTime date;
    public int Id { get; set; }
    public int WorkerId { get; set; }
    public int DaysAgo { get; set; }
    public DateTime Date { get => date; set => date = DateTime.SpecifyKind(value.Date, DateTimeKind.Unspecified); }
    public string Started { get; set; } = "";
    public string Finished { get; set; } = "";
    public int TimeOffInHours { get; set; }
    public int TimeOffInMinutes { get; set; }
    public int StatusId { get; set; } = 1;
    public List<TimeSheetDetail> Details { get; set; } = new();
}

public class TimeSheetDetail
{
    public int Id { get; set; }
    public int ProjectId { get; set; }
    public int? ClientId { get; set; }
    public int Hours { get; set; }
    public int Minutes { get; set; }
    public short IsComplimentary { get; set; }
    public string Description { get; set; }
    public string WorkShift { get; set; }
}

public record Check(int Id, int WorkerId, DateTime Date, DateTime At, string Type, string SourceIp, string SourceApp, double Latitude, double Longitude, byte IsAutoCheckIn)
{
    public int? LocationId { get; set; }
}

public class ExpenseReport
{
    public int Id { get; set; }
    public int WorkerId { get; set; }
    public string Label { get; set; }
    public string Status { get; set; } = "open";
    public List<ExpenseEntry> Entries { get; } = new();
}

public class ExpenseEntry
{
    public int Id { get; set; }
    public int ReportId { get; set; }
    public int ExpenseTypeId { get; set; }
    public DateTime ExpenseDate { get; set; }
    public decimal TotalAmount { get; set; }
    public decimal TotalOriginalAmount { get; set; }
    public decimal Kilometer { get; set; }
    public string Description { get; set; }
    public int ClientId { get; set; }
    public int? ProjectId { get; set; }
    public int PaymentSourceId { get; set; }
    public int? LocaleId { get; set; }
    public decimal? Hst { get; set; }
    public byte LocalTaxApplied { get; set; }
    public string FileReceipt { get; set; }
    public string FileReceiptPath { get; set; }
}

public record DeviceConnection(string ConnectionId, bool IsConnected, DateTime At);
