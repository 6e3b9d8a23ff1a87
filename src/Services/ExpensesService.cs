/*
 * Wraps the backend's expense endpoints for the active user: paged report lists, the lookup lists
 * of types, locales and payment sources, single-expense reads, the kilometer rate, and expense
 * creation, update and approval submission. Every call builds the address from the user's
 * environment and sends a bearer-authenticated request on a new HttpClient, then maps the
 * response. Reads return deserialized models or null on a non-success status, while writes return
 * "success" or the error text from Constants.ErrorMessage.
 */
using System;
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using QuataTix.Helpers;
using QuataTix.Models;

namespace QuataTix.Services
{
    public static class ExpensesService
    {
        /// <summary>
        /// Fetches one page of reports of the given type, with receipts sorted descending through
        /// sortReceiptsAscending=false. It has no try/catch, so network or JSON exceptions reach
        /// the caller.
        /// </summary>
        public static async Task<List<ExpenseReportModel>> GetExpenseReports(string type, int pageSize, int page)
        {
            Uri uri = new Uri($"{Constants.GenerateApiUrl(SxAppConfig.ActiveUser.Environment)}expenses/paged" +
                $"?type={type}&pageSize={pageSize}&page={page}&sortReceiptsAscending=false");

            HttpResponseMessage response;

            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", SxAppConfig.ActiveUser.Token);
                response = await client.GetAsync(uri);
            }

            // Reading after the client is disposed works because GetAsync buffers the whole body
            // by default.
            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<List<ExpenseReportModel>>(await response.Content.ReadAsStringAsync());
            }

            return null;
        }

        public static async Task<List<ExpenseTypeModel>> GetExpenseTypes()
        {
            // The three lookup fetches share one shape: every exception, including network and
            // JSON failures, is swallowed and returned as null, so null means either an error
            // status or a failure.
            try
            {
                Uri uri = new Uri($"{Constants.GenerateApiUrl(SxAppConfig.ActiveUser.Environment)}expense-types");

                HttpResponseMessage response = null;

                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", SxAppConfig.ActiveUser.Token);
                    response = await client.GetAsync(uri);
                }

                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<List<ExpenseTypeModel>>(await response.Content.ReadAsStringAsync());
                }

                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static async Task<List<ExpenseLocaleModel>> GetExpenseLocales()
        {
            try
            {
                Uri uri = new Uri($"{Constants.GenerateApiUrl(SxAppConfig.ActiveUser.Environment)}expense-locales");

                HttpResponseMessage response;

                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", SxAppConfig.ActiveUser.Token);
                    response = await client.GetAsync(uri);
                }

                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<List<ExpenseLocaleModel>>(await response.Content.ReadAsStringAsync());
                }

                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static async Task<List<ExpensePaymentSourceModel>> GetExpensePaymentSources()
        {
            try
            {
                Uri uri = new Uri($"{Constants.GenerateApiUrl(SxAppConfig.ActiveUser.Environment)}expenses/payment-sources");

                HttpResponseMessage response;

                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", SxAppConfig.ActiveUser.Token);
                    response = await client.GetAsync(uri);
                }

                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<List<ExpensePaymentSourceModel>>(await response.Content.ReadAsStringAsync());
                }

                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static async Task<string> SubmitExpense(MultipartFormDataContent formData, bool isNewReport)
        {
            Uri uri;

            // A new report is created by posting to expenses; an entry for an existing report goes
            // to expenses/entry, the same path UpdateExpense sends a PUT to.
            if (isNewReport)
            {
                uri = new Uri($"{Constants.GenerateApiUrl(SxAppConfig.ActiveUser.Environment)}expenses");
            }
            else
            {
                uri = new Uri($"{Constants.GenerateApiUrl(SxAppConfig.ActiveUser.Environment)}expenses/entry");
            }

            HttpResponseMessage response;

            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", SxAppConfig.ActiveUser.Token);
                // The multipart form, with any attached files, is sent as the caller built it;
                // only the authorization header is added here.
                response = await client.PostAsync(uri, formData);
            }

            if (response.IsSuccessStatusCode)
            {
                return "success";
            }

            // On failure the body is searched for a "message" field, falling back to the reason
            // phrase, so the caller always gets displayable text.
            return Constants.ErrorMessage(response, await response.Content.ReadAsStringAsync());
        }

        public static async Task<decimal?> GetKilometerCalculationRate()
        {
            Uri uri = new Uri($"{Constants.GenerateApiUrl(SxAppConfig.ActiveUser.Environment)}expenses/get-kilometer-calculation-rate");

            HttpResponseMessage response;

            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", SxAppConfig.ActiveUser.Token);
                response = await client.GetAsync(uri);
            }

            if (response.IsSuccessStatusCode)
            {
                // The body is read as a bare JSON number, e.g. 0.42 becomes 0.42m; a body that is
                // not a number throws rather than returning null.
                decimal rate = JsonConvert.DeserializeObject<decimal>(await response.Content.ReadAsStringAsync());
                return rate;
            }

            return null;
        }

        /// <summary>
        /// Loads one expense by id as an ExpenseEntrySubmitModel; a non-success status yields null,
        /// and transport errors propagate.
        /// </summary>
        public static async Task<ExpenseEntrySubmitModel> GetExpense(int expenseId)
        {
            Uri uri = new Uri($"{Constants.GenerateApiUrl(SxAppConfig.ActiveUser.Environment)}expenses/{expenseId}");

            HttpResponseMessage response = null;

            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", SxAppConfig.ActiveUser.Token);
                response = await client.GetAsync(uri);
            }

            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ExpenseEntrySubmitModel>(await response.Content.ReadAsStringAsync());
            }

            return null;
        }

        /// <summary>
        /// Replaces an existing entry from the caller's multipart form, with the same "success" or
        /// error-text result as SubmitExpense.
        /// </summary>
        public static async Task<string> UpdateExpense(MultipartFormDataContent formData)
        {
            Uri uri = new Uri($"{Constants.GenerateApiUrl(SxAppConfig.ActiveUser.Environment)}expenses/entry");
            HttpResponseMessage response;

            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", SxAppConfig.ActiveUser.Token);
                response = await client.PutAsync(uri, formData);
            }

            if (response.IsSuccessStatusCode)
            {
                return "success";
            }

            return Constants.ErrorMessage(response, await response.Content.ReadAsStringAsync());
        }

        public static async Task<string> SubmitExpenseForApproval(int reportId)
        {
            Uri uri = new Uri($"{Constants.GenerateApiUrl(SxAppConfig.ActiveUser.Environment)}expenses/submit-for-approval/{reportId}");

            HttpResponseMessage response;

            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", SxAppConfig.ActiveUser.Token);
                // The approval request is a GET with the report id in the path and no body; any
                // 2xx status counts as success.
                response = await client.GetAsync(uri);
            }

            if (response.IsSuccessStatusCode)
            {
                return "success";
            }

            return Constants.ErrorMessage(response, await response.Content.ReadAsStringAsync());
        }
    }
}
