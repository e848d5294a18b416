/*
 * Six source kinds, numbered from SharedAction at 0 to Aql at 5.
 */
namespace Selmerel.Core
{
    public enum CatalogSourceType
    {
        SharedAction,
        File,
        Table,
        Dataset,
        Sql,
        Aql,
    }
}
