/*
 * Fetches the model list from the OpenAI models endpoint using a bearer API key and returns the
 * model ids sorted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Threading.Tasks;

namespace Selmerel.DataTransfer
{
    public static class OpenAiApiModels
    {
        public static async Task<List<string>> LoadModelsAsync(string ApiKey)
        {
            try
            {
                List<string> models = new();

                var httpClient = new HttpClient();
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiKey);
                var openingResponse = await httpClient
                    .GetStringAsync("https://api.openai.com/v1/models")
                    .ConfigureAwait(continueOnCapturedContext: false);
                var openingJson = openingResponse;
                // Maps the JSON body's "data" array and each entry's "id"; System.Text.Json
                // matches these lowercase property names exactly by default.
                var model = JsonSerializer.Deserialize<ModelsApiResponse>(openingJson);

                // A missing or empty data array yields an empty list rather than an error.
                if (model?.data != null && model.data.Any())
                {
                    foreach (var m in model.data)
                    {
                        models.Add(m.id);
                    }
                }

                models.Sort();
                return models;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
    /// <summary>
    /// Response DTOs whose property names mirror the JSON fields of the models response.
    /// </summary>
    public class ModelResponse
    {
        public string id { get; set; }
    }

    public class ModelsApiResponse
    {
        public List<ModelResponse> data { get; set; }
    }
}
