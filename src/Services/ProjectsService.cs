/*
 * Wraps the backend's project endpoints for the active user: client-scoped simple project lists,
 * other activities, full project lists and single projects, and project creation and update. Each
 * call sends a bearer-authenticated request on a new HttpClient to the environment's API address.
 * Reads return deserialized models or null on a non-success status, and writes return "success" or
 * the error text from Constants.ErrorMessage. No method catches exceptions, so transport and JSON
 * errors reach the caller.
 */
using QuataTix.Helpers;
using QuataTix.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;


namespace QuataTix.Services
{
    public static class ProjectsService
    {
        /// <summary>
        /// Fixed completion choices as strings: "1" followed by 5 to 100 in steps of 5, 21 entries
        /// in all. The list is public, static and mutable, so a change made through it is seen by
        /// every user of the field.
        /// </summary>
        public static List<string> CompletionValues = new List<string>() { "1", "5", "10", "15", "20", "25", "30", "35", "40", "45", "50", "55", "60", "65", "70", "75", "80", "85", "90", "95", "100" };

        /// <summary>
        /// The client id goes into the path, e.g. client 7 requests
        /// projects/get-simple-list-by-client/7.
        /// </summary>
        public static async Task<List<SimpleProjectModel>> GetClientProjects(int clientId)
        {
            Uri uri = new Uri($"{Constants.GenerateApiUrl(SxAppConfig.ActiveUser.Environment)}projects/get-simple-list-by-client/{clientId}");

            HttpResponseMessage response;

            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", SxAppConfig.ActiveUser.Token);
                response = await client.GetAsync(uri);
            }

            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<List<SimpleProjectModel>>(await response.Content.ReadAsStringAsync());
            }

            return null;
        }

        /// <summary>
        /// Fetches the other-activities list, which takes no client or project filter.
        /// </summary>
        public static async Task<List<OtherActivityModel>> GetOtherActivities()
        {
            Uri uri = new Uri($"{Constants.GenerateApiUrl(SxAppConfig.ActiveUser.Environment)}projects/get-other-activities");

            HttpResponseMessage response;

            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", SxAppConfig.ActiveUser.Token);
                response = await client.GetAsync(uri);
            }

            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<List<OtherActivityModel>>(await response.Content.ReadAsStringAsync());
            }

            return null;
        }

        public static async Task<string> CreateProject(ProjectSubmitModel project)
        {
            Uri uri = new Uri($"{Constants.GenerateApiUrl(SxAppConfig.ActiveUser.Environment)}projects/create");

            // The project is serialized with Newtonsoft defaults into a UTF-8 JSON body.
            var content = new StringContent(JsonConvert.SerializeObject(project), Encoding.UTF8, "application/json");
            HttpResponseMessage response;

            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", SxAppConfig.ActiveUser.Token);
                response = await client.PostAsync(uri, content);
            }

            // Any 2xx status counts as success, and the body of a successful response is never
            // read.
            if (response.IsSuccessStatusCode)
            {
                return "success";
            }

            return Constants.ErrorMessage(response, await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// Sends the same model shape as CreateProject, to projects/update rather than
        /// projects/create; both use POST, not PUT.
        /// </summary>
        public static async Task<string> UpdateProject(ProjectSubmitModel project)
        {
            Uri uri = new Uri($"{Constants.GenerateApiUrl(SxAppConfig.ActiveUser.Environment)}projects/update");

            var content = new StringContent(JsonConvert.SerializeObject(project), Encoding.UTF8, "application/json");
            HttpResponseMessage response;

            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", SxAppConfig.ActiveUser.Token);
                response = await client.PostAsync(uri, content);
            }

            if (response.IsSuccessStatusCode)
            {
                return "success";
            }

            return Constants.ErrorMessage(response, await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// With no arguments, returns every project the server lists for the user; the int overload
        /// reads a single project.
        /// </summary>
        public static async Task<List<ProjectModel>> Get()
        {
            Uri uri = new Uri($"{Constants.GenerateApiUrl(SxAppConfig.ActiveUser.Environment)}projects");

            HttpResponseMessage response;

            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", SxAppConfig.ActiveUser.Token);
                response = await client.GetAsync(uri);
            }

            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<List<ProjectModel>>(await response.Content.ReadAsStringAsync());
            }

            return null;
        }
        /// <summary>
        /// Fetches one project at projects/{id}; a non-success status yields null, so callers must
        /// check before use.
        /// </summary>
        public static async Task<ProjectModel> Get(int projectId)
        {
            Uri uri = new Uri($"{Constants.GenerateApiUrl(SxAppConfig.ActiveUser.Environment)}projects/{projectId}");

            HttpResponseMessage response;

            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", SxAppConfig.ActiveUser.Token);
                response = await client.GetAsync(uri);
            }

            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ProjectModel>(await response.Content.ReadAsStringAsync());
            }

            return null;
        }


    
    }
}
