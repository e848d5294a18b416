namespace Selmerel.ServerManager.VectorDb;

/// <summary>
/// Counts of an embedding refresh: templates written because they changed, and templates left as
/// they were.
/// </summary>
public class TemplateEmbeddingResult
{
    public TemplateEmbeddingResult(int updated, int unchanged)
    {
        Updated = updated;
        Unchanged = unchanged;
    }

    public int Updated { get; }

    public int Unchanged { get; }
}
