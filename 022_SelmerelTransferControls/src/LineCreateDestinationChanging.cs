/*
 * Binds the free end of a line under creation to the destination tree: both the node lookup at a
 * screen point and that node's line point use _Destination.
 */
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
	abstract class LineCreateDestinationChanging : LineCreateBase
	{
		public LineCreateDestinationChanging(LineMapEditorControl control)
			: base(control)
		{
		}

		protected override TreeNode GetNodeAtCurrentScreenLocation(Point currentLocation)
		{
			return _Destination.GetNodeForScreenPoint(currentLocation);
		}

		protected override Point GetLinePointForCurrentNode(TreeNode node)
		{
			return _Destination.GetLinePointForNode(node);
		}
	}
}
