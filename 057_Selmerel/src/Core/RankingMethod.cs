namespace Selmerel.Core
{
    /// <summary>
    /// How vector search results are re-ranked.
    /// </summary>
    public enum RankingMethod
    {
        CrossEncode
    }
}
