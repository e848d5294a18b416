/*
 * Fronts two per-database repositories for the action-template vector store. Schema creation,
 * schema upgrade and template info go through ActionTemplateVectorRepository. Embedding sync,
 * similarity search and parameter lookup go through PostgresTemplateEmbeddingRepository. Every
 * call builds a fresh repository from the DatabaseInfo it is given, so the service holds no state.
 * Embedding sync reads precomputed template data from a JSON resource embedded in the Selmerel
 * assembly and writes only the templates the repository reports as changed.
 */
using System.Reflection;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Repository;
using Newtonsoft.Json;

namespace Selmerel.ServerManager.VectorDb
{
    public class VectorDbService : IVectorDbService
    {
        /// <summary>
        /// This is a manifest resource name and must match the embedded file's qualified name; if
        /// it does not, GetManifestResourceStream returns null.
        /// </summary>
        private const string EmbeddingsResourcePath = "Selmerel.DataContracts.Resources.TemplateEmbeddings.json";

        /// <summary>
        /// Schema creation is synchronous while the upgrade is asynchronous. Both act only on the
        /// database that dbInfo describes.
        /// </summary>
        public void CreateVectorDbSchema(DatabaseInfo dbInfo)
        {
            var actionTemplateVectorRepository = new ActionTemplateVectorRepository(dbInfo);
            actionTemplateVectorRepository.EnsureSchemaExists();
        }

        public async Task UpgradeVectorDbSchemaAsync(DatabaseInfo dbInfo)
        {
            var actionTemplateVectorRepository = new ActionTemplateVectorRepository(dbInfo);
            await actionTemplateVectorRepository.UpgradeSchemaAsync();
        }

        /// <summary>
        /// If the resource fails to load, the exception is thrown before the loop starts, so no
        /// template is written.
        /// </summary>
        public async Task<TemplateEmbeddingResult> UpdateTemplateEmbeddingsAsync(DatabaseInfo dbInfo, IEnumerable<TemplateEmbeddingData> templateData = null)
        {
            var embeddingRepository = new PostgresTemplateEmbeddingRepository(dbInfo);
            var templates = LoadEmbeddingsFromResource();

            var updated = 0;
            var unchanged = 0;
            var errors = new List<string>();

            // The try inside the loop keeps one failing template from stopping the rest, and a
            // failed template is counted in neither total. Example: 10 templates with 7 unchanged,
            // 2 saved and 1 throwing give a result of 2 updated and 7 unchanged.
            foreach (var template in templates)
            {
                try
                {
                    // The change check is given name, short description, description, template
                    // type and category. The parameters JSON and the embedding are written on save
                    // but are not passed to this check.
                    var hasChanged = await embeddingRepository.HasTemplateChangedAsync(template.Name, template.ShortDescription, 
                        template.Description, template.TemplateType, template.Category);

                    if (!hasChanged)
                    {
                        unchanged++;
                        continue;
                    }

                    // The saved embedding is the precomputed vector from the resource; nothing is
                    // embedded here.
                    await embeddingRepository.SaveTemplateAsync(template.Name, template.ShortDescription, 
                        template.Description, template.ParametersJson, template.Embedding, template.Category, template.TemplateType);
                    updated++;
                }
                catch (Exception ex)
                {
                    errors.Add($"Error processing template {template.Name}: {ex.Message}");
                }
            }

            return new TemplateEmbeddingResult(updated, unchanged);
        }

        /// <summary>
        /// Both search methods pass the query text, category, template type and count through
        /// unchanged to a repository built for this call.
        /// </summary>
        public async Task<IEnumerable<TemplateSearchResult>> FindSimilarTemplatesAsync(DatabaseInfo dbInfo, string queryText, int count = 5)
        {
            var repository = new PostgresTemplateEmbeddingRepository(dbInfo);
            var results = await repository.FindSimilarTemplatesAsync(queryText, count);
            return results;
        }

        public async Task<IEnumerable<TemplateSearchResult>> FindSimilarTemplatesByCategoryAsync(DatabaseInfo dbInfo, string queryText, string category, string templateType = null, int count = 5)
        {
            var repository = new PostgresTemplateEmbeddingRepository(dbInfo);
            var results = await repository.FindSimilarTemplatesByCategoryAsync(queryText, category, templateType, count);
            return results;
        }

        public async Task<Dictionary<string, ParameterObject>> GetTemplateParametersAsync(DatabaseInfo dbInfo, string templateName, string category)
        {
            var repository = new PostgresTemplateEmbeddingRepository(dbInfo);
            var parameters = await repository.GetTemplateParametersAsync(templateName, category);
            return parameters;
        }

        /// <summary>
        /// Template info comes from the schema repository, not from the embedding repository used
        /// by the lookups above.
        /// </summary>
        public async Task<ActionTemplateInfo> GetActionTemplateInfoAsync(DatabaseInfo dbInfo, string templateName, string category)
        {
            var actionTemplateVectorRepository = new ActionTemplateVectorRepository(dbInfo);

            var actionTemplateInfo = await actionTemplateVectorRepository.GetActionTemplateInfoAsync(templateName, category);
            return actionTemplateInfo;
        }

        /// <summary>
        /// Reads the embedded JSON list from the Selmerel assembly. JSON that
        /// deserializes to null, such as the literal null, gives an empty list and so an update
        /// that does nothing.
        /// </summary>
        private List<TemplateEmbeddingData> LoadEmbeddingsFromResource()
        {
            try
            {
                // The assembly is loaded by simple name, so it must be resolvable at run time. The
                // resource is read from that assembly, not from this one.
                var assembly = Assembly.Load("Selmerel");
                using (var stream = assembly.GetManifestResourceStream(EmbeddingsResourcePath))
                {
                    // The exception thrown here is caught below and wrapped again, so the final
                    // message reads as the loading error followed by the missing-resource text.
                    if (stream == null)
                    {
                        throw new InvalidOperationException($"Could not find embeddings resource: {EmbeddingsResourcePath}");
                    }

                    using (var reader = new StreamReader(stream))
                    {
                        var json = reader.ReadToEnd();
                        return JsonConvert.DeserializeObject<List<TemplateEmbeddingData>>(json) ?? new List<TemplateEmbeddingData>();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, whether a missing assembly, a missing resource or malformed JSON,
                // leaves as one InvalidOperationException, with the original kept as
                // InnerException.
                throw new InvalidOperationException($"Error loading template embeddings resource: {ex.Message}", ex);
            }
        }
    }
}
