/*
 * Calls the worker endpoints of the active user's environment: posting GPS data, reading the auto
 * check-in flag and reading the current worker. Each method first returns null or false without
 * any request when ActiveUser or its Environment is null, then sends ActiveUser.Token as a bearer
 * header. Every failure, whether a non-success status or an exception, becomes that same null or
 * false.
 */
using Newtonsoft.Json;
using System.Text;
using QuataTix.Helpers;
using QuataTix.Models.Workers;

namespace QuataTix.Services
{
    public static class WorkerService
    {
        /// <summary>
        /// Returns the server's reply to the posted GPS data, or null when there is no active user,
        /// the status is non-success, or anything throws.
        /// </summary>
        public static async Task<WorkerGpsReturnModel> CreateGps(WorkerGpsSubmitModel data)
        {
            try
            {
                if (SxAppConfig.ActiveUser == null || SxAppConfig.ActiveUser.Environment == null)
                    return null;


                var uri = new Uri(string.Concat(Constants.GenerateApiUrl(SxAppConfig.ActiveUser.Environment), "workers/gps"));
                var content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");
                HttpResponseMessage response;
                using (var httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", SxAppConfig.ActiveUser.Token);
                    response = await httpClient.PostAsync(uri, content);
                }

                if (response.IsSuccessStatusCode)
                {
                    var result = await response.Content.ReadAsStringAsync();
                    var worker = JsonConvert.DeserializeObject<WorkerGpsReturnModel>(result);
                    return worker;
                }
                else
                {
                    return null;
                }
            }
            catch 
            {
                return null;
            }
        }

        /// <summary>
        /// Parses the body as a JSON boolean and returns it; false also stands for every failure,
        /// so a false result does not prove the setting is off.
        /// </summary>
        public static async Task<bool> ToggleAutoCheckIn()
        {      
            try
            {
                if (SxAppConfig.ActiveUser == null || SxAppConfig.ActiveUser.Environment == null)
                    return false;

                var uri = new Uri(string.Concat(Constants.GenerateApiUrl(SxAppConfig.ActiveUser.Environment), "workers/gps/auto"));
                HttpResponseMessage response;
                using (var httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", SxAppConfig.ActiveUser.Token);
                    response = await httpClient.GetAsync(uri);
                }

                if (response.IsSuccessStatusCode)
                {
                    var result = await response.Content.ReadAsStringAsync();
                    // A body that is not a JSON boolean throws here and the catch returns false.
                    bool autoCheckIn = JsonConvert.DeserializeObject<bool>(result);
                    return autoCheckIn;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the signed-in worker's record from workers/current-worker, or null for no active
        /// user, a non-success status or any exception.
        /// </summary>
        public static async Task<WorkerReadModel> GetCurrent()
        {
            try
            {
                if (SxAppConfig.ActiveUser == null || SxAppConfig.ActiveUser.Environment == null)
                    return null;

                var uri = new Uri(string.Concat(Constants.GenerateApiUrl(SxAppConfig.ActiveUser.Environment), "workers/current-worker"));
                HttpResponseMessage response;
                using (var httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", SxAppConfig.ActiveUser.Token);
                    response = await httpClient.GetAsync(uri);
                }

                if (response.IsSuccessStatusCode)
                {
                    var result = await response.Content.ReadAsStringAsync();
                    var worker = JsonConvert.DeserializeObject<WorkerReadModel>(result);
                    return worker;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }
    }
}
