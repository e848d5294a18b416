/*
 * Carries a data model entity table alongside database info.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface IContainsDataModelItemData
    {
        DataModelItemDataEntityTable DataModelItemData { get; set; }
        DatabaseInfo DbInfo { get; set; }
    }
}
