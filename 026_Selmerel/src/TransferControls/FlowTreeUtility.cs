/*
 * Decides which mapping ports a tree node collection shows. A tree with hidden mapping ports
 * always gets None. Item data that reports meta usage per path gets a direction from that usage.
 * Any other item data gets the caller's default. GetPortDirection converts the usage to a
 * direction.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Northwoods.Go;

namespace Selmerel.TransferControls
{
	internal class FlowTreeUtility
	{
		public static void SetPortdirection(
			IFlowItemData itemData, 
			GoTreeNodeCollection collection,
			string objectPath, 
			PortDirection defaultPortDirection,
			IMetaObject meta)
		{
			var flowDataAnyMeta = itemData as IFlowItemDataWithAnyMeta;

			PortDirection retval;

            // The tree's HideMappingPorts flag overrides both the usage lookup and the default
            // passed in.
            if (collection.Tree.HideMappingPorts)
            {
                retval = PortDirection.None;
            }
			else if (flowDataAnyMeta != null)
			{
                retval = GetPortDirection(itemData, objectPath);
            }
			else
			{
				retval = defaultPortDirection;
			}

			collection.PortDirection = retval;
		}

		public static PortDirection GetPortDirection(
			IFlowItemData itemData, 
			string objectPath)
		{
			var retval = PortDirection.None;

			var flowDataAnyMeta = itemData as IFlowItemDataWithAnyMeta;

			if (flowDataAnyMeta != null)
			{
				// For example, Inbound becomes InComing. Any usage not listed, or item data
				// without any-meta support, gives None.
				switch (flowDataAnyMeta.GetPathUsage(objectPath))
				{
					case MetaUsage.Both:
						retval = PortDirection.Both;
						break;
                    case MetaUsage.Inbound:
                        retval = PortDirection.InComing;
                        break;
					case MetaUsage.Outbound:
						retval = PortDirection.OutGoing;
						break;
					default:
						retval = PortDirection.None;
						break;
				}
			}

			return retval;
		}
	}
}
