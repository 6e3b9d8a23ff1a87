/*
 * Reports to the backend whether a notification was acknowledged, and on which device type, and
 * returns the list of notifications carried in the server's reply.
 */
using Newtonsoft.Json;
using QuataTix.Helpers;
using QuataTix.Models;
using System;
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace QuataTix.Services
{
    public static class NotificationsService
    {
        public static async Task<List<NotificationModel>> SubmitAcknowledgement(NotificationModel notification, bool isAcknowledged, int deviceTypeId)
        {
            Uri uri = new Uri($"{Constants.GenerateApiUrl(SxAppConfig.ActiveUser.Environment)}notifications/submit-acknowledgement");

            // Only the notification's Id is sent, as AcknowledgementId, so a null notification
            // throws before any request is made.
            NotificationSubmitAcknowledgementModel model = new NotificationSubmitAcknowledgementModel();
            model.IsAcknowledged = isAcknowledged;
            model.AcknowledgementId = notification.Id;
            model.DeviceTypeId = deviceTypeId;

            HttpResponseMessage response;

            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", SxAppConfig.ActiveUser.Token);

                var content = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");

                response = await client.PostAsync(uri, content);
            }


            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<List<NotificationModel>>(await response.Content.ReadAsStringAsync());
            }

            // A non-success status gives null rather than error text, and transport or JSON errors
            // propagate to the caller.
            return null;
        }


    }

}
