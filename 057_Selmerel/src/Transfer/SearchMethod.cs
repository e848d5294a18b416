namespace Selmerel.Transfer
{
    /// <summary>
    /// How a vector search field is matched against the query: by a vector distance or by full-text search.
    /// </summary>
    public enum SearchMethod
    {
        CosineSimilar,
        L2Distance,
        FTSSearch
    }
}
