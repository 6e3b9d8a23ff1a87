/*
 * Asks for the when-in-use location, always-on location and notification permissions through
 * MAUI's Permissions API. It records whether each was granted as a flag on the active user, both
 * in that user's row of the local SQLite users table and on the in-memory SxAppConfig.ActiveUser.
 * Each Set method awaits the platform prompt and then passes a setter lambda to SaveDecision,
 * which applies it to the row and then to the in-memory user. The getters open the database on
 * every call, so they report the last saved decision.
 */
using QuataTix.Helpers;
using QuataTix.Models;
using SQLite;

namespace QuataTix.Services
{
    /// <summary>
    /// Asks for the location and notification permissions and keeps each decision on the active user.
    /// </summary>
    public class LocationPermission : ILocationPermission
    {
        /// <summary>
        /// As async void, this returns to the caller at the first await, and the flag is saved only
        /// once the user has answered the prompt.
        /// </summary>
        public async void SetPermissionLocation()
        {
            PermissionStatus status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
            // Every status other than Granted, such as Denied, Restricted or Unknown, is stored as
            // false.
            SaveDecision(user => user.IsPermissionLocation = status == PermissionStatus.Granted);
        }

        public async void SetPermissionLocationAlways()
        {
            PermissionStatus status = await Permissions.RequestAsync<Permissions.LocationAlways>();
            SaveDecision(user => user.IsPermissionLocationAlways = status == PermissionStatus.Granted);
        }

        public async void SetPermissionNotification()
        {
            PermissionStatus status = await Permissions.RequestAsync<Permissions.PostNotifications>();
            SaveDecision(user => user.IsPermissionNotification = status == PermissionStatus.Granted);
        }

        /// <summary>
        /// Null means no row matches the active user; otherwise this is the last saved decision.
        /// </summary>
        public bool? GetPermissionLocation()
        {
            return GetUser()?.IsPermissionLocation;
        }

        public bool? GetPermissionLocationAlways()
        {
            return GetUser()?.IsPermissionLocationAlways;
        }

        /// <summary>
        /// Unlike the two location getters, a missing row reads as false rather than null.
        /// </summary>
        public bool GetPermissionNotification()
        {
            return GetUser()?.IsPermissionNotification ?? false;
        }

        /// <summary>
        /// Records a refusal of all three permissions without showing any prompt.
        /// </summary>
        public void DeclinePermissions()
        {
            SaveDecision(user =>
            {
                user.IsPermissionLocation = false;
                user.IsPermissionLocationAlways = false;
                user.IsPermissionNotification = false;
            });
        }

        /// <summary>
        /// The active user's row in the users table.
        /// </summary>
        UserModel GetUser()
        {
            using (var db = new SQLiteConnection(SxAppConfig.DatabaseLocation, true))
            {
                return FindActiveUser(db);
            }
        }

        static UserModel FindActiveUser(SQLiteConnection db)
        {
            // A saved login is identified by its email and environment together, as on the login
            // page; FirstOrDefault gives null when none matches.
            return db.Table<UserModel>().Where(u => u.Email == SxAppConfig.ActiveUser.Email && u.Environment == SxAppConfig.ActiveUser.Environment).FirstOrDefault();
        }

        void SaveDecision(Action<UserModel> decide)
        {
            using (var db = new SQLiteConnection(SxAppConfig.DatabaseLocation, true))
            {
                UserModel user = FindActiveUser(db);
                if (user == null)
                {
                    // With no row, nothing is written, and this return also skips the in-memory
                    // update below.
                    return;
                }
                decide(user);
                // sqlite-net's Update writes the whole row back and finds it by the model's
                // primary key.
                db.Update(user);
            }
            // The same change is repeated on the in-memory active user after the connection is
            // closed, so code reading SxAppConfig.ActiveUser sees it without a database read.
            decide(SxAppConfig.ActiveUser);
        }
    }
}
