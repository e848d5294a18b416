/*
 * Fixes a line's start at a given destination node and, on completion, raises a mapper-created
 * event pairing the source node under the end point with it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
	class LineCreateSourceChangingNewMapper : LineCreateSourceChanging
	{
		public LineCreateSourceChangingNewMapper(LineMapEditorControl control, TreeNode destinationNode)
			: base(control)
		{
			_DestinationNode = destinationNode;
			_StartPoint = _Destination.GetLinePointForNode(destinationNode);
		}

		protected override void RaiseEvent(Point currentLocation)
		{
			var src = _Source.GetNodeForScreenPoint(Container.PointToScreen(currentLocation));
			if (src == null) return;
			var m = new MapContext(Container.Mapper);
			RaiseMapperCreatedEvent(m, src, _DestinationNode);
		}

		protected override bool IsPointInsideStartTree(Point currentLocation)
		{
			// Here the location is treated as a screen point, mapped into _Destination's client
			// space and checked against its client rectangle.
			var point = _Destination.PointToClient(currentLocation);
			return _Destination.ClientRectangle.Contains(point);
		}
	}
}
