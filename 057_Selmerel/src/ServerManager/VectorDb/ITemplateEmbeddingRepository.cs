/*
 * Declares template embedding storage: a change check on a template's texts, saving a template
 * with its parameters and embedding vector, and similarity searches by query text, optionally
 * narrowed by category and type. It also reads a template's parameters by name and category.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selmerel.ServerManager.VectorDb;

public interface ITemplateEmbeddingRepository
{
    /// <summary>
    /// The argument order differs from SaveTemplateAsync: here templateType comes before category,
    /// while there category comes before type.
    /// </summary>
    Task<bool> HasTemplateChangedAsync(string name, string shortDesc, string longDesc, string templateType, string category);

    Task SaveTemplateAsync(string name, string shortDesc, string longDesc, object parametersJson, float[] embedding, string category, string type);

    /// <summary>
    /// When omitted, count defaults to 5.
    /// </summary>
    Task<IEnumerable<TemplateSearchResult>> FindSimilarTemplatesAsync(string queryText, int count = 5);

    Task<IEnumerable<TemplateSearchResult>> FindSimilarTemplatesByCategoryAsync(string queryText, string category, string? templateType = null, int count = 5);

    Task<Dictionary<string, ParameterObject>> GetTemplateParametersAsync(string templateName, string category);
}
