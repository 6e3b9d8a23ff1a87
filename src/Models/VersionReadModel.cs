/*
 * Mobile version strings, one for Android and one for iOS.
 */
namespace QuataTix.Models
{
    public class VersionReadModel
    {
        public string MobileVersionAndroid { get; set; }
        public string MobileVersionIos { get; set; }
    }
}
