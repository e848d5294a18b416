/*
 * Holds the settings for a data-model traversal: which directions to follow, whether
 * business-vault entities and aggregates are kept, and how many levels deep to go. The properties
 * are settable so that a traverser can narrow them and later restore a copy.
 */
namespace Selmerel.Transfer;

public record DataModelTraversalOptions(bool SearchParent, bool SearchChild, bool IncludeBusinessVault, bool IncludeAggregates, int MaxDepth)
{
    /// <summary>
    /// A new instance is built on each read, so changing one never alters later defaults.
    /// </summary>
    public static DataModelTraversalOptions Default => new(SearchParent: true, SearchChild: true, IncludeBusinessVault: true, IncludeAggregates: true, MaxDepth: 1);

    public bool SearchParent { get; set; } = SearchParent;

    public bool SearchChild { get; set; } = SearchChild;

    public bool IncludeBusinessVault { get; set; } = IncludeBusinessVault;

    public bool IncludeAggregates { get; set; } = IncludeAggregates;

    public int MaxDepth { get; set; } = MaxDepth;

    public DataModelTraversalOptions(DataModelTraversalOptions options)
    {
        SearchParent = options.SearchParent;
        SearchChild = options.SearchChild;
        IncludeBusinessVault = options.IncludeBusinessVault;
        IncludeAggregates = options.IncludeAggregates;
        MaxDepth = options.MaxDepth;
    }
}
