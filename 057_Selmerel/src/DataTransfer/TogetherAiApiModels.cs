/*
 * Fetches the model list from the Together AI models endpoint using a bearer API key and returns
 * the model ids sorted.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Threading.Tasks;

namespace Selmerel.DataTransfer
{
    public static class TogetherAiApiModels
    {
        public static async Task<List<string>> LoadModelsAsync(string ApiKey)
        {
            try
            {
                List<string> togetherAiModels = new();

                var httpClient = new HttpClient();
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiKey);
                var openingResponse = await httpClient
                    .GetStringAsync("https://api.together.xyz/v1/models")
                    .ConfigureAwait(continueOnCapturedContext: false);
                var openingJson = openingResponse;
                // The body is read as a top-level JSON array of objects; each value comes back as
                // a JsonElement, whose ToString gives the plain text of a string id.
                var model = JsonSerializer.Deserialize<List<Dictionary<string, object>>>(openingJson);

                foreach (var entry in model)
                {
                    // Entries without an "id" key are skipped.
                    if (entry.TryGetValue("id", out object idValue))
                    {
                        togetherAiModels.Add(idValue.ToString());
                    }
                }
                // Sorted with the default culture-aware string comparer.
                togetherAiModels.Sort();
                return togetherAiModels;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
