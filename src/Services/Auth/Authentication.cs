/*
 * Signs workers in against the per-environment API and keeps the session in SxAppConfig.ActiveUser
 * and a local SQLite UserModel table. Authenticate creates or refreshes the stored user and sets
 * ActiveUser; IsActiveTokenValid, RefreshToken, GetModules and IsUserAuthorized then read
 * ActiveUser, so it must be set before they run. Outcomes come back as "success"/"fail" strings or
 * null, except that Reset and RefreshToken let exceptions reach the caller. Authenticate, Reset
 * and GetVersion send no bearer token.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Text;
using System.Net.Http;
using QuataTix.Models;
using SQLite;
using QuataTix.Helpers;

namespace QuataTix.Services.Auth
{
    public static class Authentication
    {
        /// <summary>
        /// Returns "success" after storing the user, and "fail" on a non-success status or any
        /// exception, including network, JSON or database errors.
        /// </summary>
        public static async Task<string> Authenticate(string env, string email, string password)
        {
            UserModel user;

            try
            {
                // The environment is trimmed here and in the stored user, so a padded name still
                // finds the same database row on later sign-ins.
                var uri = new Uri(Constants.GenerateApiUrl(env.Trim()) + "workers/authenticate");
                var client = new HttpClient();
                var content = new StringContent(JsonConvert.SerializeObject(new { email, password }), Encoding.UTF8, "application/json");

                var response = await client.PostAsync(uri, content);


                if (response.IsSuccessStatusCode)
                {
                    var result = await response.Content.ReadAsStringAsync();
                    ResponseContent dataResult = JsonConvert.DeserializeObject<ResponseContent>(result);

                    user = new UserModel
                    {
                        Environment = env.Trim(),
                        Token = dataResult.Token,
                        Email = email,
                        Name = dataResult.Name,
                        IsManager = dataResult.IsManager,
                        TokenExpirationDate = dataResult.TokenExpirationDate
                    };

                    // Set this user as active, just in case we need it elsewhere
                    SxAppConfig.ActiveUser = user;

                    // Insert into Database
                    using var db = new SQLiteConnection(SxAppConfig.DatabaseLocation, true);
                    // Creates the table when missing, so the lookup below also works on a fresh
                    // database file; the connection's second argument stores DateTime values as
                    // ticks, the same as in RefreshToken.
                    db.CreateTable<UserModel>();

                    // Rows are keyed by email plus environment, with the email compared as typed:
                    // the same email in two environments gets two rows, and a repeat sign-in
                    // updates the existing row instead of inserting a duplicate.
                    var _usr = db.Table<UserModel>().Where(u => u.Email == email && u.Environment == user.Environment).FirstOrDefault();
                    if (_usr == null)
                    {
                        db.Insert(user);
                    }
                    else
                    {
                        _usr.Token = user.Token;
                        _usr.TokenExpirationDate = user.TokenExpirationDate;
                        _usr.Name = user.Name;
                        _usr.IsManager = user.IsManager;
                        db.Update(_usr);
                    }
                    db.Close();

                    return "success";
                }

                return "fail";
            }
            catch (Exception)
            {
                return "fail";
            }
        }

        /// <summary>
        /// Asks the server to start a password reset for the email; there is no try/catch, so
        /// network errors reach the caller as exceptions.
        /// </summary>
        public static async Task<string> Reset(string env, string email)
        {
            var uri = new Uri(Constants.GenerateApiUrl(env.Trim()) + "workers/reset-password");
            var client = new HttpClient();
            var content = new StringContent(JsonConvert.SerializeObject(new { email }), Encoding.UTF8, "application/json");

            var response = await client.PostAsync(uri, content);

            if (response.IsSuccessStatusCode)
            {
                return "success";
            }

            return "fail";
        }

        public static bool IsActiveTokenValid()
        {
            // Compares dates only: a token expiring any time today already counts as invalid,
            // while one expiring tomorrow at 00:01 is still valid.
            if (SxAppConfig.ActiveUser.TokenExpirationDate.Date <= DateTime.Today.Date)
                return false;

            return true;
        }

        /// <summary>
        /// Exchanges the current token for a new one, saves it on the matching SQLite row and
        /// replaces ActiveUser with that row; returns "fail" on a non-success status or when no row
        /// matches.
        /// </summary>
        public static async Task<string> RefreshToken()
        {

            var uri = new Uri(Constants.GenerateApiUrl(SxAppConfig.ActiveUser.Environment) + "workers/refresh-token");
            var token = SxAppConfig.ActiveUser.Token;

            HttpResponseMessage response;
            using (var httpClient = new HttpClient())
            {
                httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
                response = await httpClient.GetAsync(uri);
            }

            if (response.IsSuccessStatusCode)
            {
                // GetAsync buffers the body by default, so reading it after the client was
                // disposed still works.
                var result = await response.Content.ReadAsStringAsync();
                ResponseContent dataResult = JsonConvert.DeserializeObject<ResponseContent>(result);

                // Update in Database
                using (var db = new SQLiteConnection(SxAppConfig.DatabaseLocation, true))
                {
                    var user = db.Table<UserModel>().Where(usr => usr.Email == SxAppConfig.ActiveUser.Email && usr.Environment == SxAppConfig.ActiveUser.Environment).FirstOrDefault();

                    if (user == null)
                    {
                        return "fail";
                    }

                    user.Token = dataResult.Token;
                    user.TokenExpirationDate = dataResult.TokenExpirationDate;
                    db.Update(user);

                    // ActiveUser becomes the row read from the database, carrying the new token
                    // and expiry.
                    SxAppConfig.ActiveUser = user;
                    db.Close();
                }

                return "success";
            }

            return "fail";
        }

        /// <summary>
        /// Lists the modules for the active user; null means a non-success status or an exception,
        /// so callers must check for it.
        /// </summary>
        public static async Task<List<ModuleReadModel>> GetModules()
        {
            try
            {
                var uri = new Uri(Constants.GenerateApiUrl(SxAppConfig.ActiveUser.Environment) + "modules");

                HttpResponseMessage response;
                using (var httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", SxAppConfig.ActiveUser.Token);
                    response = await httpClient.GetAsync(uri);
                }

                if (response.IsSuccessStatusCode)
                {
                    var result = await response.Content.ReadAsStringAsync();
                    List<ModuleReadModel> modules = JsonConvert.DeserializeObject<List<ModuleReadModel>>(result);

                    return modules;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }

        }

        public static bool IsUserAuthorized()
        {
            // Authorization is just the manager flag saved at sign-in; RefreshToken does not
            // change it.
            return SxAppConfig.ActiveUser.IsManager;
        }

        public static async Task<VersionReadModel> GetVersion()
        {
            try
            {
                // Uses a fixed environment name instead of ActiveUser's and sends no token, so it
                // can run before anyone signs in; null on failure.
                var uri = new Uri(Constants.GenerateApiUrl("commit100") + "globals/versions");

                HttpResponseMessage response;
                using (var httpClient = new HttpClient())
                {
                    response = await httpClient.GetAsync(uri);
                }

                if (response.IsSuccessStatusCode)
                {
                    var result = await response.Content.ReadAsStringAsync();
                    VersionReadModel data = JsonConvert.DeserializeObject<VersionReadModel>(result);

                    return data;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }

        }

        /// <summary>
        /// Shape of the JSON returned by authenticate and refresh-token; Newtonsoft.Json matches
        /// these property names to the JSON keys case-insensitively.
        /// </summary>
        public class ResponseContent
        {
            public string Id { get; set; }
            public string Email { get; set; }
            public string Token { get; set; }
            public string Name { get; set; }
            public bool IsManager { get; set; }
            public DateTime TokenExpirationDate { get; set; }
        }
    }
}
