using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Transfer;
using Northwoods.GoXam;

namespace Selmerel.TransferFlowUI
{
	/// <summary>
	/// Route that pins map and AI link end points to the header band of an expanded node.
	/// </summary>
	public class CustomRoute : Route
	{
		protected override void AddOrthoPoints(Point startFrom, double fromDir, Point endTo, double toDir, Node fromnode, Node tonode)
		{
			base.AddOrthoPoints(startFrom, fromDir, endTo, toDir, fromnode, tonode);
		}

		protected override bool ComputePoints()
		{
			bool retVal = base.ComputePoints();
			return retVal;
		}

		public override Point GetLinkPoint(Node node, FrameworkElement port, Spot spot, bool from, bool ortho, Node othernode, FrameworkElement otherport)
		{
			Point result = base.GetLinkPoint(node, port, spot, from, ortho, othernode, otherport);

			// Only applies when the node is expanded and the link carries map or AI data.
			bool sourceBlockExpanded = node.Data is BaseNodeData {IsNodeExpanded: true} && Link?.Data is MapLinkData or AiLinkData;

			if (sourceBlockExpanded)
			{
				// Example: for a node whose top is at 100 and whose selection element is 200 high,
				// map links stay between 155 and 290, and AI links start at 180 instead.
				var minY = node.Bounds.Top + 55;
				if (Link.Data is AiLinkData)
				{
                    minY = node.Bounds.Top + 80;
                }
				// Math.Max keeps maxY at least one above minY even for very short nodes.
				var maxY = Math.Max(minY + 1, node.Bounds.Top + node.SelectionElement.ActualHeight - 10);

				// An expanded port control pins the point to the bottom limit instead of clamping.
				if (port is BaseNodeControl bnc && bnc.IsExpanded)
				{
					result.Y = maxY;
				}
				else
				{
					result.Y = Math.Clamp(result.Y, minY, maxY);
				}
			}

			return result;
		}

		/// <summary>Returns the point at which a link should connect to its node to come from or go toward the given point. This is only used when the route is not orthogonal and the
		/// FromSpot/ToSpot is not overridden, or if the from/to Spot does not specify an exact point on the node port object and instead indicates a general direction in which to attach.
		/// </summary>
		/// <param name="node">StartNode/ToNode.</param>
		/// <param name="port">CustomPort.</param>
		/// <param name="focus">Focus point.</param>
		/// <param name="p">External point.</param>
		/// <param name="from">True if this port is the FromSpot.</param>
		/// <returns>The point at which the link setup to meet the given point.</returns>
		protected override Point GetLinkPointFromPoint(Node node, FrameworkElement port, Point focus, Point p, bool from)
		{
			return base.GetLinkPointFromPoint(node, port, focus, p, from);
		}
	}
}
