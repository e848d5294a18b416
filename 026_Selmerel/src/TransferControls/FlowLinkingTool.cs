/*
 * Drives the drawing of a new link between ports. While dragging, the temporary end port turns
 * into a red diamond whenever a real port is within reach. It reverts when none is, or when the
 * tool stops. The preview link copies its look from a throwaway link of the type that would be
 * created. IsValidLink rejects links within one node and links that mix map and flow ports.
 * MyTempPort is the temporary port and records in UserObject the real port it stands for.
 */
using System;
using System.Drawing;
using Selmerel.Core;
using Selmerel.Transfer;
using Northwoods.Go;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
    [Serializable]
    public class FlowLinkingTool : GoToolLinkingNew
    {
        public readonly static Brush HighlightBrush;
        public static readonly Pen HighlightPen = new Pen(Color.Red, 2);
        /// <summary>
        /// The highlighted temporary end port, or null, kept so its style can be reset later.
        /// </summary>
        private GoPort myLastNearestPort;

        public FlowLinkingTool(GoView view) : base(view)
        {
        }

        public override IGoPort PickNearestPort(PointF dc)
        {
            IGoPort result = base.PickNearestPort(dc);
            // EndPort is the temporary port at the moving end; its UserObject is set to the port
            // it would connect to, which MyTempPort.Paint reads back.
            if (EndPort != null && EndPort.GoObject is GoPort)
            {
                if (result != null)
                {
                    myLastNearestPort = (GoPort)EndPort.GoObject;
                    myLastNearestPort.UserObject = result;
                    myLastNearestPort.Style = GoPortStyle.Diamond;
                    myLastNearestPort.Pen = HighlightPen;
                    myLastNearestPort.Brush = HighlightBrush;
                }
                else if (myLastNearestPort != null)
                {
                    myLastNearestPort.Style = GoPortStyle.None;
                    myLastNearestPort = null;
                }
            }
            return result;
        }

        protected override IGoLink CreateTemporaryLink(IGoPort fromPort, IGoPort toPort)
        {
            var tempLink = base.CreateTemporaryLink(fromPort, toPort);
            ControlFlowLinkBase cFlowLink = null;
            // CreateTemporaryPort stored the real source port in UserObject, so this recovers
            // which kind of port the drag began on.
            IGoPort flowport = fromPort.UserObject as IGoPort;
            if (flowport != null)
            {
                if (flowport is MapPort)
                {
                    // Map ports produce data-flow links and flow ports ask FlowLinkFactory for
                    // their allowed type; any other port leaves the preview's look unchanged.
                    cFlowLink = new DataflowLink();
                }
                else if (flowport is FlowPort)
                {
                    cFlowLink = (ControlFlowLinkBase) new FlowLinkFactory().CreateLink(((FlowPort)flowport).AllowedLinkType);
                }
            }

            // set connecting arrow appearance
            if (cFlowLink != null && tempLink is GoLink)
            {
                GoLink link = tempLink as GoLink;

                if (link != null)
                {
                    link.PenColor = cFlowLink.PenColor;
                    link.BrushColor = cFlowLink.BrushColor;
                    link.PenWidth = cFlowLink.PenWidth;
                    link.ToArrow = true;
                    link.Pen.DashStyle = cFlowLink.Pen.DashStyle;

                    // Copied only when the source pen has a non-empty compound array.
                    if (cFlowLink.RealLink.Pen.CompoundArray != null &&
                        cFlowLink.RealLink.Pen.CompoundArray.Length != 0)
                        link.Pen.CompoundArray = cFlowLink.RealLink.Pen.CompoundArray;
                }
            }

            return tempLink;
        }

        public override bool IsValidLink(IGoPort fromPort, IGoPort toPort)
        {
            // Checks run in order: base rules, both ends present, different top-level nodes, and
            // no mixing of map and flow ports; a MapPort-to-FlowPort link is rejected even across
            // nodes.
            if (!base.IsValidLink(fromPort, toPort)) 
                return false;

            if (fromPort == null || toPort == null)
                return false;

            // cannot link within same node.
            if (fromPort.GoObject.TopLevelObject == toPort.GoObject.TopLevelObject)
                return false;

            if (fromPort is MapPort && toPort is FlowPort)
                return false;

            if (fromPort is FlowPort && toPort is MapPort)
                return false;

            return true;
        }

        protected override IGoPort CreateTemporaryPort(IGoPort port, PointF pnt, bool forToPort, bool atEnd)
        {
            // Copies spots, port object and size from a real GoPort, or else uses no spots and
            // zero size; either way the port is invisible and centered on the point.
            GoPort tempPort = new MyTempPort();
            if (port.GoObject is GoPort)
            {
                GoPort origPort = (GoPort) port.GoObject;
                tempPort.FromSpot = origPort.FromSpot;
                tempPort.ToSpot = origPort.ToSpot;
                tempPort.PortObject = origPort.PortObject;
                tempPort.Size = origPort.Size;

            }
            else
            {
                tempPort.FromSpot = GoObject.NoSpot;
                tempPort.ToSpot = GoObject.NoSpot;
                tempPort.Size = SizeF.Empty;
            }
            tempPort.Center = pnt;
            tempPort.Style = GoPortStyle.None;
            View.Layers.Default.Add(tempPort);
            tempPort.UserObject = port; // remember what we're tracking
            return tempPort;
        }


        public override void Stop()
        {
            // The highlight is cleared after base.Stop, in case the last pick left one.
            base.Stop();

            // restore the last port to be normal
            if (myLastNearestPort != null)
            {
                myLastNearestPort.Style = GoPortStyle.None;
                myLastNearestPort = null;
            }
        }
    }

    class MyTempPort : SelmerelPort
    {
        private static readonly ToolTip _BubbleToolTip;
        GoView _ThisView;

        public override GoPortStyle Style
        {
            get { return base.Style; }
            set
            {
                base.Style = value;
            }
        }

        /// <summary>
        /// Any change to the user flags hides the tooltip.
        /// </summary>
        public override int UserFlags
        {
            get { return base.UserFlags; }
            set
            {
                base.UserFlags = value;
                HideTooltip();
            }
        }

        public override void Paint(Graphics g, GoView view)
        {
            base.Paint(g, view);
            _ThisView = view;

            // The diamond style marks a highlighted end; its link supplies the temporary source
            // and target ports.
            if (Style == GoPortStyle.Diamond)
            {
                IGoLink connectingLink = GetConnectingLink();
                GetContextAction(connectingLink.FromPort, connectingLink.ToPort);
            }
        }

        /// <summary>
        /// Get connecting link for the NewPort, there should be only one link
        /// </summary>
        /// <returns></returns>
        private IGoLink GetConnectingLink()
        {
            // Returns the first link found, or null, and disposes the enumerator in both cases.
            GoPortLinkEnumerator linksEn = this.Links.GetEnumerator();
            try { 
            while (linksEn.MoveNext())
            {
                    return linksEn.Current; // I know there is only 1 link.
                }
            }
            finally
            {
                linksEn.Dispose();
            }

            return null;
        }
        /// <summary>
        /// Both ports are temporary, and their UserObject holds the real ports; the result is true
        /// only when those are two different MapPorts on header tree nodes.
        /// </summary>
        private bool GetContextAction(IGoPort fromPort, IGoPort toPort)
        {
            if (fromPort == toPort) return false;
            MapPort flowPt = fromPort.UserObject as MapPort;
            MapPort mPort = toPort.UserObject as MapPort;
            if (flowPt == mPort) return false;

            if (flowPt != null && mPort != null && flowPt.Node is GoTreeNode && mPort.Node is GoTreeNode && ((GoTreeNode)flowPt.Node).IsHeader && ((GoTreeNode)mPort.Node).IsHeader)
            {
                return true;
            }
            return false;
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            if (_BubbleToolTip == null) ShowTooltip();
        }

        private void ShowTooltip()
        {
        }

        private void HideTooltip()
        {
        }
    }
}
