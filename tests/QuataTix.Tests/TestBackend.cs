using Microsoft.AspNetCore.Builder;
using QuataTix.Backend;
using QuataTix.Helpers;

// The app's state is static (active user, database path, shell): tests must not run side by side.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace QuataTix.Tests;

/// <summary>Starts the backend stand-in once per test process on a free loopback port and points the app at it.</summary>
public static class TestBackend
{
    static readonly object gate = new();
    static WebApplication app;

    public static string BaseUrl { get; private set; }

    public static void EnsureStarted()
    {
        // The lock keeps two callers from building two servers.
        lock (gate)
        {
            if (app == null)
            {
                // Port 0 makes the OS pick a free port; the real address is read from Urls only
                // after StartAsync.
                app = BackendServer.Build(new[] { "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning" });
                app.StartAsync().GetAwaiter().GetResult();
                // Trimmed so that appending "/{0}/api/" gives no double slash.
                BaseUrl = app.Urls.First().TrimEnd('/');
                System.Environment.SetEnvironmentVariable("QUATATIX_API_URL", BaseUrl + "/{0}/api/");
            }
            // Runs even when the server already runs, but keeps a path already set; the process id
            // keeps test processes apart.
            SxAppConfig.DatabaseLocation ??= Path.Combine(Path.GetTempPath(), $"quatatix-tests-{System.Environment.ProcessId}.db3");
        }
    }

    /// <summary>A new environment name: the backend gives it a fresh copy of the seed data.</summary>
    public static string NewEnvironment() => "test" + Guid.NewGuid().ToString("N")[..12];

    /// <summary>Makes the backend refuse the active user's sign-in from now on.</summary>
    public static void ExpireSignIn(string environment) =>
        BackendServer.Tenant(environment).SignIns[SxAppConfig.ActiveUser.Token].Expires = DateTime.Now.AddMinutes(-1);
}
