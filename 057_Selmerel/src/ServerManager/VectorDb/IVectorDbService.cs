/*
 * Declares vector database operations that each take a DatabaseInfo for the target database. They
 * cover creating the schema synchronously, upgrading it asynchronously, updating template
 * embeddings in bulk, and similarity search with or without category and type. They also fetch
 * template parameters or action template info by template name and category.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.ServerManager.VectorDb;

public interface IVectorDbService
{
    void CreateVectorDbSchema(DatabaseInfo dbInfo);
    Task UpgradeVectorDbSchemaAsync(DatabaseInfo dbInfo);

    /// <summary>
    /// Takes any sequence of template data and returns a single TemplateEmbeddingResult for the
    /// whole batch.
    /// </summary>
    Task<TemplateEmbeddingResult> UpdateTemplateEmbeddingsAsync(DatabaseInfo dbInfo, IEnumerable<TemplateEmbeddingData> templateData);
    
    Task<IEnumerable<TemplateSearchResult>> FindSimilarTemplatesAsync(DatabaseInfo dbInfo, string queryText, int count = 5);

    /// <summary>
    /// When omitted, templateType defaults to null and count defaults to 5.
    /// </summary>
    Task<IEnumerable<TemplateSearchResult>> FindSimilarTemplatesByCategoryAsync(
        DatabaseInfo dbInfo, string queryText, string category, string templateType = null, int count = 5);

    Task<Dictionary<string, ParameterObject>> GetTemplateParametersAsync(DatabaseInfo dbInfo, string templateName, string category);

    Task<ActionTemplateInfo> GetActionTemplateInfoAsync(DatabaseInfo dbInfo, string templateName, string category);
}
