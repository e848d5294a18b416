namespace Selmerel.ServerManager.VectorDb;

/// <summary>
/// One action template found by a similarity search over the template embeddings.
/// </summary>
public class TemplateSearchResult
{
    public string TemplateName { get; set; }

    public string ShortDescription { get; set; }

    public string LongDescription { get; set; }

    public string Category { get; set; }

    public string TemplateType { get; set; }

    /// <summary>
    /// The template's parameters JSON.
    /// </summary>
    public string Schema { get; set; }
}
