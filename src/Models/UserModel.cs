/*
 * SQLite row for one account in one environment: token and expiry, email, name, manager flag and
 * three nullable permission flags. SxAppConfig.ActiveUser and EnvironmentFrameTemplateContainer
 * hold instances of it.
 */
using SQLite;

namespace QuataTix.Models
{
    public class UserModel
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Environment { get; set; }
        public string Token { get; set; }
        public string Email { get; set; }
        public string Name { get; set; }
        public bool IsManager { get; set; }
        public DateTime TokenExpirationDate { get; set; }
        /// <summary>
        /// For each permission flag, null keeps "not recorded" apart from an explicit false.
        /// </summary>
        public bool? IsPermissionLocation { get; set; }
        public bool? IsPermissionLocationAlways { get; set; }
        public bool? IsPermissionNotification { get; set; }
    }
}
