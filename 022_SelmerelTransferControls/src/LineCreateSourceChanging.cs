/*
 * Binds the free end of a line under creation to the source tree: both the node lookup at a screen
 * point and that node's line point use _Source.
 */
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
	abstract class LineCreateSourceChanging : LineCreateBase
	{
		public LineCreateSourceChanging(LineMapEditorControl control)
			: base(control)
		{
		}

		protected override TreeNode GetNodeAtCurrentScreenLocation(Point currentLocation)
		{
			return _Source.GetNodeForScreenPoint(currentLocation);
		}

		protected override Point GetLinePointForCurrentNode(TreeNode node)
		{
			return _Source.GetLinePointForNode(node);
		}
	}
}
