namespace Selmerel.Transfer.Match
{
    /// <summary>
    /// Match classes exposed by the internal match engine 
    /// </summary>
    public enum EngineMatchType
    {
        /// <summary>
        /// None is 0 and marks no match class selected.
        /// </summary>
        None = 0,
        QGram,
        StartsWith,
        Ordinal,
        Date,
        CaseInsensitive,
        Exact,
        JarroWinkler
    }
}
