namespace Selmerel.Oql
{
    /// <summary>
    /// Numbering starts at 1, so a default zero value does not match any join type.
    /// </summary>
    public enum JoinType
    {
        // EQUI JOIN
        Equi = 1,

        // CHILD OUTER
        ChildOuter,

        // PARENT OUTER
        ParentOuter,

        // SUPER QUERY
        SuperQuery
    }
}
