/*
 * Fixes a line's start at a given source node and, on completion, raises a mapper-created event
 * pairing it with the destination node under the end point.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
	class LineCreateDestinationChangingNewMapper : LineCreateDestinationChanging
	{
		public LineCreateDestinationChangingNewMapper(LineMapEditorControl control, TreeNode sourceNode)
			: base(control)
		{
			_SourceNode = sourceNode;
			_StartPoint = _Source.GetLinePointForNode(sourceNode);
		}

		protected override void RaiseEvent(Point currentLocation)
		{
			// The location is taken as relative to Container and converted to screen coordinates;
			// if no node lies there, no event is raised.
			var dest = _Destination.GetNodeForScreenPoint(Container.PointToScreen(currentLocation));
			if (dest == null) return;
			var m = new MapContext(Container.Mapper);
			RaiseMapperCreatedEvent(m, _SourceNode, dest);
		}

		protected override bool IsPointInsideStartTree(Point currentLocation)
		{
			var point = _Source.PointToClient(currentLocation);
			return _Source.ClientRectangle.Contains(point);
		}
	}
}
