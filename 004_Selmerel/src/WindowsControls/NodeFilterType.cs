namespace Selmerel.WindowsControls
{
    /// <summary>
    /// How FilteredCollectionNode matches a child's text against its filter string.
    /// </summary>
    public enum NodeFilterType
    {
        None,
        StartsWith,
        ContainsString,
        FullMatch
    }
}
