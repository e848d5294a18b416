/*
 * Converts action item data and, given the new data, its maps; MapsNeedConverting tells whether
 * the maps need converting as well.
 */
using System.Collections.Generic;

namespace Selmerel.Transfer
{
	public interface IActionConverter
	{
		bool MapsNeedConverting { get; }

		IFlowItemData Convert(IFlowItemData data);

		IEnumerable<FlowDocumentItemMap> Convert(IFlowItemData newDat, IEnumerable<FlowDocumentItemMap> map);
	}
}
