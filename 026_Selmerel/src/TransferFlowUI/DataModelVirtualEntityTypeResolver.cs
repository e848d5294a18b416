/*
 * Reads the virtual model entity type from flow item data that exposes one.
 */
using Selmerel.Transfer;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferFlowUI
{
    public static class DataModelVirtualEntityTypeResolver
    {
        public static DataModelVirtualEntityType GetEntityType(IFlowItemData itemData)
        {
            // Any item data that does not implement IHasVirtualModelEntityType ends in a
            // CPException instead of a default type.
            if (itemData is IHasVirtualModelEntityType virtualModelEntityType)
            {
                return virtualModelEntityType.EntityType;
            }

            throw new CPException(Strings.ThisActionDoesntHaveAVirtualModelEntityType);
        }
    }
}
