/*
 * Static, app-wide state for the database path, device id, active user and a device type string.
 * IsTablet returns false until SetDeviceType has run, because _deviceType starts null.
 */
using QuataTix.Models;

namespace QuataTix.Helpers
{
    public static class SxAppConfig
    {
        public static string DatabaseLocation { get; set; }
        public static string DeviceId { get; set; }
        public static UserModel ActiveUser { get; set; }
        static string _deviceType;
        public static void SetDeviceType()
        {
            // Any idiom other than Phone, desktop included, is recorded as "tablet".
            if (Device.Idiom == TargetIdiom.Phone)
            {
                _deviceType = "phone";
                return;
            }
            _deviceType = "tablet";
        }

        public static void SetUser(UserModel user)
        {
            ActiveUser = user;
        }

        public static bool IsTablet()
        {
            return _deviceType == "tablet";
        }

    }
}
