/*
 * Wraps the time-sheet REST endpoints of the active user's environment. Each call builds its URL
 * from Constants.GenerateApiUrl and SxAppConfig.ActiveUser.Environment, attaches ActiveUser.Token
 * as a bearer header on a fresh HttpClient and sends a JSON body where one exists, so ActiveUser
 * must be set first. Write calls return the literal "success" or the text Constants.ErrorMessage
 * builds from the failed response; read calls return deserialized data, falling back to an empty
 * list or null. Among the writes only CheckInOut catches exceptions; every read method does.
 */
using QuataTix.Helpers;
using QuataTix.Models;
using Newtonsoft.Json;
using QuataTix.Models.Helpers;
using QuataTix.Models.TimeSheets;
using System.Text;

namespace QuataTix.Services
{
    public static class TimeSheetsService
    {
        /// <summary>
        /// POST creates the time sheet; UpdateDailyTimeSheet sends the same body type with PUT to
        /// the same path, so the verb alone tells the server which to do.
        /// </summary>
        public static async Task<string> CreateDailyTimeSheet(TimeSheetListSubmitModel timeSheet)
        {
            var uri = new Uri(Constants.GenerateApiUrl(SxAppConfig.ActiveUser.Environment) + "time-sheets");
            // Serialized with Newtonsoft.Json default settings, so property names go out as
            // declared on the submit model.
            var content = new StringContent(JsonConvert.SerializeObject(timeSheet), Encoding.UTF8, "application/json");

            HttpResponseMessage response;
            // The response is kept outside the using block and read afterwards, which works
            // because PostAsync and GetAsync buffer the body by default.
            using (var httpClient = new HttpClient())
            {
                httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", SxAppConfig.ActiveUser.Token);
                response = await httpClient.PostAsync(uri, content);
            }

            // Any 2xx status counts as success; the response body is ignored then.
            if (response.IsSuccessStatusCode)
            {
                return "success";
            }

            // Any string other than "success" is the error text Constants.ErrorMessage builds from
            // the response and its body.
            return Constants.ErrorMessage(response, await response.Content.ReadAsStringAsync());
        }

        public static async Task<string> UpdateDailyTimeSheet(TimeSheetListSubmitModel timeSheet)
        {
            var uri = new Uri(Constants.GenerateApiUrl(SxAppConfig.ActiveUser.Environment) + "time-sheets");
            var content = new StringContent(JsonConvert.SerializeObject(timeSheet), Encoding.UTF8, "application/json");

            HttpResponseMessage response;
            using (var httpClient = new HttpClient())
            {
                httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", SxAppConfig.ActiveUser.Token);
                response = await httpClient.PutAsync(uri, content);
            }

            if (response.IsSuccessStatusCode)
            {
                return "success";
            }

            return Constants.ErrorMessage(response, await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// Same POST/PUT pairing as the daily methods, but on the time-sheet-details path for a
        /// single record.
        /// </summary>
        public static async Task<string> CreateTimeSheetRecord(TimeSheetRecordSubmitModel record)
        {
            var uri = new Uri(Constants.GenerateApiUrl(SxAppConfig.ActiveUser.Environment) + "time-sheet-details");
            var content = new StringContent(JsonConvert.SerializeObject(record), Encoding.UTF8, "application/json");

            HttpResponseMessage response;
            using (var httpClient = new HttpClient())
            {
                httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", SxAppConfig.ActiveUser.Token);
                response = await httpClient.PostAsync(uri, content);
            }

            if (response.IsSuccessStatusCode)
            {
                return "success";
            }

            return Constants.ErrorMessage(response, await response.Content.ReadAsStringAsync());
        }

        public static async Task<string> UpdateTimeSheetRecord(TimeSheetRecordSubmitModel record)
        {
            var uri = new Uri(Constants.GenerateApiUrl(SxAppConfig.ActiveUser.Environment) + "time-sheet-details");
            var content = new StringContent(JsonConvert.SerializeObject(record), Encoding.UTF8, "application/json");

            HttpResponseMessage response;
            using (var httpClient = new HttpClient())
            {
                httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", SxAppConfig.ActiveUser.Token);
                response = await httpClient.PutAsync(uri, content);
            }

            if (response.IsSuccessStatusCode)
            {
                return "success";
            }

            return Constants.ErrorMessage(response, await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// Posts a check-in or check-out; any exception, including a timeout, yields "fail" instead
        /// of propagating.
        /// </summary>
        public static async Task<string> CheckInOut(TimeSheetCheckSubmitModel timeSheetCheck)
        {
            try
            {
                var uri = new Uri(Constants.GenerateApiUrl(SxAppConfig.ActiveUser.Environment) + "time-sheets/check-in-out");
                var content = new StringContent(JsonConvert.SerializeObject(timeSheetCheck), Encoding.UTF8, "application/json");

                HttpResponseMessage response;
                using (var httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", SxAppConfig.ActiveUser.Token);
                    // Caps the wait at 20 seconds instead of HttpClient's default 100; exceeding
                    // it throws TaskCanceledException, which the catch turns into "fail".
                    httpClient.Timeout = TimeSpan.FromSeconds(20);
                    response = await httpClient.PostAsync(uri, content);
                }

                if (response.IsSuccessStatusCode)
                {
                    return "success";
                }

                return Constants.ErrorMessage(response, await response.Content.ReadAsStringAsync());
            }
            catch (Exception)
            {
                return "fail";
            }
        }

        /// <summary>
        /// UpdateCheckIn and UpdateCheckInOut send identical PUT requests to the check-in-out path;
        /// which one a caller uses changes nothing on the wire.
        /// </summary>
        public static async Task<string> UpdateCheckIn(TimeSheetCheckSubmitModel timeSheetCheck)
        {
            var uri = new Uri(Constants.GenerateApiUrl(SxAppConfig.ActiveUser.Environment) + "time-sheets/check-in-out");
            var content = new StringContent(JsonConvert.SerializeObject(timeSheetCheck), Encoding.UTF8, "application/json");

            HttpResponseMessage response;
            using (var httpClient = new HttpClient())
            {
                httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", SxAppConfig.ActiveUser.Token);
                response = await httpClient.PutAsync(uri, content);
            }

            if (response.IsSuccessStatusCode)
            {
                return "success";
            }

            return Constants.ErrorMessage(response, await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// As in UpdateCheckIn, exceptions are not caught here.
        /// </summary>
        public static async Task<string> UpdateCheckInOut(TimeSheetCheckSubmitModel timeSheetCheck)
        {
            var uri = new Uri(Constants.GenerateApiUrl(SxAppConfig.ActiveUser.Environment) + "time-sheets/check-in-out");
            var content = new StringContent(JsonConvert.SerializeObject(timeSheetCheck), Encoding.UTF8, "application/json");

            HttpResponseMessage response;
            using (var httpClient = new HttpClient())
            {
                httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", SxAppConfig.ActiveUser.Token);
                response = await httpClient.PutAsync(uri, content);
            }

            if (response.IsSuccessStatusCode)
            {
                return "success";
            }

            return Constants.ErrorMessage(response, await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// Only the calendar date is sent, formatted yyyy-MM-dd in the path, so any time of day on
        /// the same date submits that same day; the request is a GET with no body.
        /// </summary>
        public static async Task<string> SubmitForApproval(DateTime date)
        {
            string d = date.Date.ToString("yyyy-MM-dd");
            var uri = new Uri(Constants.GenerateApiUrl(SxAppConfig.ActiveUser.Environment) + $"time-sheets/submit-for-approval/{d}");

            HttpResponseMessage response;
            using (var httpClient = new HttpClient())
            {
                httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", SxAppConfig.ActiveUser.Token);
                response = await httpClient.GetAsync(uri);
            }

            if (response.IsSuccessStatusCode)
            {
                return "success";
            }

            return Constants.ErrorMessage(response, await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// Returns weeks for the status id in the path; a non-success status or an exception both
        /// give an empty list, so an error looks the same as having no weeks.
        /// </summary>
        public static async Task<List<TimeSheetWeekReadModel>> GetWeeks(int statusId)
        {
            try
            {
                var uri = new Uri(string.Concat(Constants.GenerateApiUrl(SxAppConfig.ActiveUser.Environment), $"time-sheets/weeks/{statusId}"));

                HttpResponseMessage response;
                using (var httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", SxAppConfig.ActiveUser.Token);
                    response = await httpClient.GetAsync(uri);
                }

                if (response.IsSuccessStatusCode)
                {
                    var result = await response.Content.ReadAsStringAsync();
                    // A JSON null body yields null here, which is returned to the caller as is.
                    List<TimeSheetWeekReadModel> weeks = JsonConvert.DeserializeObject<List<TimeSheetWeekReadModel>>(result);

                    return weeks;
                }
                else
                {
                    return new List<TimeSheetWeekReadModel> { };
                }
            }
            catch (Exception)
            {
                return new List<TimeSheetWeekReadModel> { };
            }
        }

        /// <summary>
        /// Posts the ReadModel filter and returns only the Data list of the paged response,
        /// dropping the paging details. Outcomes: the list on success, an empty list on a
        /// non-success status or HttpRequestException, and null on any other exception, such as a
        /// timeout or malformed JSON.
        /// </summary>
        public static async Task<List<TimeSheetListModel>> Read(ReadModel readModel)
        {
            try
            {
                var uri = new Uri(Constants.GenerateApiUrl(SxAppConfig.ActiveUser.Environment) + "time-sheets/read");

                var content = new StringContent(JsonConvert.SerializeObject(readModel), Encoding.UTF8, "application/json");

                HttpResponseMessage response = new HttpResponseMessage();

                using (var httpClient = new HttpClient())
                {
                    try
                    {
                        httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", SxAppConfig.ActiveUser.Token);
                        response = await httpClient.PostAsync(uri, content);
                    }
                    catch (HttpRequestException)
                    {
                        // Connection failures return an empty list here, before the outer catch
                        // could turn them into null.
                        return new List<TimeSheetListModel>();
                    }
                }

                if (response.IsSuccessStatusCode)
                {
                    var result = await response.Content.ReadAsStringAsync();
                    var collection = JsonConvert.DeserializeObject<TimeSheetPaginationReadModel>(result);

                    // If the body deserializes to null, this throws and the outer catch returns
                    // null.
                    return collection.Data;
                }
                else
                {
                    return new List<TimeSheetListModel>();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Fetches the check-in/out record for one calendar date, formatted yyyy-MM-dd; null on a
        /// non-success status or any exception, so callers cannot tell these apart from the
        /// returned value.
        /// </summary>
        public static async Task<TImeSheetCheckInOutReadModel> GetCheckInOut(DateTime dateTime)
        {
            try
            {
                string date = dateTime.Date.ToString("yyyy-MM-dd");

                var uri = new Uri(string.Concat(Constants.GenerateApiUrl(SxAppConfig.ActiveUser.Environment), $"time-sheets/check-in-out/{date}"));

                HttpResponseMessage response;
                using (var httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", SxAppConfig.ActiveUser.Token);
                    response = await httpClient.GetAsync(uri);
                }

                if (response.IsSuccessStatusCode)
                {
                    var result = await response.Content.ReadAsStringAsync();
                    TImeSheetCheckInOutReadModel checkInOut = JsonConvert.DeserializeObject<TImeSheetCheckInOutReadModel>(result);

                    return checkInOut;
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
        /// Lists time-sheet locations; an empty list on a non-success status or exception, as in
        /// GetWeeks.
        /// </summary>
        public static async Task<List<TimeSheetLocationReadModel>> GetLocations()
        {
            try
            {
                var uri = new Uri(string.Concat(Constants.GenerateApiUrl(SxAppConfig.ActiveUser.Environment), $"time-sheets/locations"));

                HttpResponseMessage response;
                using (var httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", SxAppConfig.ActiveUser.Token);
                    response = await httpClient.GetAsync(uri);
                }

                if (response.IsSuccessStatusCode)
                {
                    var result = await response.Content.ReadAsStringAsync();
                    // As in GetWeeks, a JSON null body is returned as null rather than an empty
                    // list.
                    List<TimeSheetLocationReadModel> locations = JsonConvert.DeserializeObject<List<TimeSheetLocationReadModel>>(result);

                    return locations;
                }
                else
                {
                    return new List<TimeSheetLocationReadModel> { };
                }
            }
            catch (Exception)
            {
                return new List<TimeSheetLocationReadModel> { };
            }
        }
    }
}
