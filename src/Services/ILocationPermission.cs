/*
 * Declares setters, getters and a decline call for location and notification permissions.
 */
namespace QuataTix.Services
{
    public interface ILocationPermission
    {
        void SetPermissionLocation();
        void SetPermissionLocationAlways();
        void SetPermissionNotification();

        /// <summary>
        /// Callers must handle null here, unlike the notification getter.
        /// </summary>
        bool? GetPermissionLocation();
        bool? GetPermissionLocationAlways();
        bool GetPermissionNotification();
        void DeclinePermissions();
    }
}
