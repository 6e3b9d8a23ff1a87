/*
 * Posts a device connection record as UTF-8 JSON with the active user's bearer token and reports
 * the outcome as text.
 */
using System;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using QuataTix.Helpers;
using QuataTix.Models;
using Newtonsoft.Json;

namespace QuataTix.Services
{
    public class DeviceConnectionService
    {
        public async Task<string> SubmitConnection(DeviceConnectionModel connection)
        {
            Uri uri = new Uri($"{Constants.GenerateApiUrl(SxAppConfig.ActiveUser.Environment)}deviceconnections/submit");

            var content = new StringContent(JsonConvert.SerializeObject(connection), Encoding.UTF8, "application/json");
            HttpResponseMessage response;

            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", SxAppConfig.ActiveUser.Token);
                response = await client.PostAsync(uri, content);
            }

            // Any 2xx status gives the literal "success"; otherwise the server's message or the
            // reason phrase is returned, readable after disposal because PostAsync has already
            // buffered the body.
            if (response.IsSuccessStatusCode)
            {
                return "success";
            }

            return Constants.ErrorMessage(response, await response.Content.ReadAsStringAsync());
        }
    }
}
