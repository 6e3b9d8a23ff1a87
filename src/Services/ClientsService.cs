/*
 * Fetches the active user's client list: it builds the environment's API address, sends a
 * bearer-authenticated GET, and deserializes a successful JSON body into client models, returning
 * null otherwise.
 */
using QuataTix.Helpers;
using QuataTix.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace QuataTix.Services
{
    public static class ClientsService
    {
        public static async Task<List<ClientModel>> GetList()
        {
            // Every exception, from a malformed address to a network or JSON error, is caught and
            // turned into null, the same result as a non-success status.
            try
            {
                Uri uri = new Uri($"{Constants.GenerateApiUrl(SxAppConfig.ActiveUser.Environment)}clients");

                HttpResponseMessage response;

                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", SxAppConfig.ActiveUser.Token);
                    response = await client.GetAsync(uri);
                }

                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<List<ClientModel>>(await response.Content.ReadAsStringAsync());
                }

                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
