/*
 * UI-side view of a field map: field data type, map type, and the backing DataModelFieldMap with a
 * method to refresh it.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface IMapUiObject
    {
        DataType FieldDataType { get; set; }

        DataModelMapType MapType { get; }

        DataModelFieldMap BackendObject { get; set; }
        void RefreshBackendObject();
    }
}
