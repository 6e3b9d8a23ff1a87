/*
 * Holds backend address templates whose {0} takes the user's environment name, and builds API,
 * SignalR and upload addresses from them; it also pulls readable error text out of failed
 * responses.
 */
namespace QuataTix.Services
{
    class Constants
    {
        private const bool debug = false;
        public const string API_URL = "https://{0}.tablet-backend.example:5001/api/";
        public const string FILE_UPLOADS_URL = "https://{0}.tablet-backend.example/uploads/";
        public const string SIGNALR_URL = "https://{0}.tablet-backend.example:5001/chatHub";

        public const string TEST_API_URL = "https://{0}.dev.tablet-backend.example:5001/api/";
        public const string TEST_FILE_UPLOADS_URL = "https://{0}.dev.tablet-backend.example/uploads/";
        public const string TEST_SIGNALR_URL = "https://{0}.dev.tablet-backend.example:5001/chatHub";

        public static string GenerateApiUrl(string environment)
        {
            // A non-empty QUATATIX_API_URL environment variable replaces the built-in template. An
            // override without {0} is used unchanged. With no override, environment "demo" becomes
            // the leading host label of the API address.
            return string.Format(System.Environment.GetEnvironmentVariable("QUATATIX_API_URL") is { Length: > 0 } url ? url : API_URL, environment);
        }

        public static string GenerateSignalrUrl(string environment)
        {
            return string.Format(SIGNALR_URL, environment);
        }

        public static string GenerateFileUploadsUrl(string environment)
        {
            return string.Format(FILE_UPLOADS_URL, environment);
        }

        public static string ErrorMessage(HttpResponseMessage response, string content)
        {
            try
            {
                // Returns the top-level "message" value, or null if the object has no such key; a
                // body that is not a JSON object falls back to the HTTP reason phrase.
                return (string)Newtonsoft.Json.Linq.JObject.Parse(content)["message"];
            }
            catch (Newtonsoft.Json.JsonReaderException)
            {
                //  Not a JSON answer, such as a gateway's error page.
                return response.ReasonPhrase;
            }
        }

        public static bool IsDebug()
        {
            return debug;
        }
    }
}
