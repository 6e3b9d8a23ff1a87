// Stand-in for MAUI Essentials on a stand-in device: app data folder, preferences, version tracking, last known
// position and permissions. What the device answers (its folder, position, and the user's answer to a permission
// request) the host or a test sets.
namespace Microsoft.Maui.Storage
{
    public static class FileSystem
    {
        /// <summary>The app's data folder on the stand-in device.</summary>
        public static string AppDataDirectory { get; set; } = Path.Combine(Path.GetTempPath(), "quatatix-device");
    }

    public static class Preferences
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static void Set(string key, string value)
        {
            lock (values) values[key] = value;
        }
    }
}

namespace Microsoft.Maui.ApplicationModel
{
    public static class VersionTracking
    {
        public static bool IsFirstLaunchEver { get; private set; }
        public static string CurrentVersion => "1.0";

        public static void Track()
        {
            string file = Path.Combine(Storage.FileSystem.AppDataDirectory, "versions");
            IsFirstLaunchEver = !File.Exists(file);
            Directory.CreateDirectory(Storage.FileSystem.AppDataDirectory);
            File.WriteAllText(file, CurrentVersion);
        }
    }

    public enum PermissionStatus { Unknown, Denied, Disabled, Granted, Restricted, Limited }

    public static class Permissions
    {
        static readonly Dictionary<Type, PermissionStatus> statuses = new Dictionary<Type, PermissionStatus>();

        /// <summary>What the user of the stand-in device answers when asked for a permission.</summary>
        public static PermissionStatus UserAnswer { get; set; } = PermissionStatus.Granted;

        /// <summary>Forgets every answer, as a fresh install does.</summary>
        public static void Reset()
        {
            lock (statuses) statuses.Clear();
        }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
        {
            lock (statuses) return Task.FromResult(statuses.TryGetValue(typeof(TPermission), out var status) ? status : PermissionStatus.Unknown);
        }

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
        {
            lock (statuses) return Task.FromResult(statuses[typeof(TPermission)] = UserAnswer);
        }

        public abstract class BasePermission { }
        public abstract class BasePlatformPermission : BasePermission { }
        public class LocationWhenInUse : BasePlatformPermission { }
        public class LocationAlways : BasePlatformPermission { }
        public class PostNotifications : BasePlatformPermission { }
    }
}

namespace Microsoft.Maui.Devices.Sensors
{
    public class Location
    {
        public Location() { }
        public Location(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public static class Geolocation
    {
        /// <summary>Where the stand-in device last was.</summary>
        public static Location LastKnownLocation { get; set; } = new Location(0, 0);

        public static Task<Location> GetLastKnownLocationAsync() => Task.FromResult(LastKnownLocation);
    }
}
