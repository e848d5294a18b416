/*
 * A meta element that also carries a column name, which can only be set at initialization.
 */
namespace Selmerel.Transfer;

public class LookupMetaElement : Core.MetaElement
{
    public string ColumnName
    {
        get; init;
    }
}
