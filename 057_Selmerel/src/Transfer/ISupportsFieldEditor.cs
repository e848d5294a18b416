/*
 * Field editor contract covering supported field properties and data types, the layout, a
 * destination flag, and layout refresh and building.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface ISupportsFieldEditor : IRefreshesLayout, ISupportsBuildingLayouts
    {
        FieldPropertyTypes[] SupportedFieldProperties { get; }

        BaseLayout Layout { get; }

        IReadOnlyList<DataType> SupportedDataTypes { get; }

        bool IsDestination { get; }

        bool RefreshDependent();
    }
}
