/*
 * Draws a yes/no branch header with two labels and two outgoing triangle ports: one port accepts
 * only TrueMap links and the other only FalseMap links. The ports are made in
 * InitializeOutgoingPorts and registered in AddOutgoingPorts, true before false. Initialize adds
 * the labels, and LayoutChildren places them together with the title, handle, ports and image
 * relative to the outer box.
 */
using System;
using System.Drawing;
using Northwoods.Go;
using Selmerel.Core;

namespace Selmerel.TransferControls
{
    public class DecisionHeaderNode : HeaderNodeBase
    {
        private GoPort _FalseOutgoingPort;
        private GoText _NoText;
        private GoPort _TrueOutgoingPort;
        private GoText _YesText;

        public DecisionHeaderNode()
        {
            ShowCollapseButton = false;
        }

        public override void Initialize()
        {
            base.Initialize();

            // Initializing stays true while the labels are added, so LayoutChildren (which checks
            // it) returns before placing children that are not fully built yet.
            Initializing = true;
            _YesText = new FlowText();
            // Both labels share this one bold 8pt font instance.
            Font font = new Font("Arial", 8, FontStyle.Bold);
            _YesText.Font = font;
            _YesText.Text = Localization.Localizable.Strings.Yes;
            _NoText = new FlowText();
            _NoText.Font = font;
            _NoText.Text = "No";
            Add(_YesText);
            Add(_NoText);
            Initializing = false;
        }

        protected override void InitializeOutgoingPorts()
        {
            _TrueOutgoingPort = new FlowPort();
            ((FlowPort)_TrueOutgoingPort).AllowedLinkType = FlowDocumentLinkType.TrueMap;
            _TrueOutgoingPort.Style = GoPortStyle.Triangle;
            // With IsValidTo false the port can only be a link source, and with
            // IsValidDuplicateLinks false a second link between the same pair of ports is refused.
            _TrueOutgoingPort.IsValidTo = false;
            _TrueOutgoingPort.IsValidDuplicateLinks = false;
            _FalseOutgoingPort = new FlowPort();
            ((FlowPort)_FalseOutgoingPort).AllowedLinkType = FlowDocumentLinkType.FalseMap;
            _FalseOutgoingPort.Style = GoPortStyle.Triangle;
            _FalseOutgoingPort.IsValidTo = false;
            _FalseOutgoingPort.IsValidDuplicateLinks = false;
        }

        protected override void AddOutgoingPorts()
        {
            AddOutgoingPort(_TrueOutgoingPort);
            AddOutgoingPort(_FalseOutgoingPort);
        }

        public override void LayoutChildren(GoObject childchanged)
        {
            base.LayoutChildren(childchanged);

            // Returns early during Initialize, or when the group has no children yet.
            if (Initializing || Count == 0)
                return;

            base.LayoutChildren(childchanged);

            RectangleF r = VisibleBounds;
            Outerbox.Bounds = r;
            RectangleF r2 = Outerbox.Bounds;
            // r2 is the box shrunk by 5 on every side, so a 100x40 box gives a 90x30 area, and the
            // title width becomes 100 - 50 = 50.
            r2.Inflate(-5, -5);
            TitleLabel.Bounds = new RectangleF(r2.X, r2.Y, Outerbox.Bounds.Width - 50, r2.Height);
            TitleLabel.Alignment = GoObject.BottomLeft;
            // The vertical offset Height/2 - r2.Height/2 is always 5 for boxes at least 10 high;
            // for example, 20 - 15 = 5 for a 40-high box.
            TitleLabel.SetSpotLocation(GoObject.MiddleLeft, Outerbox, GoObject.MiddleLeft, 32, Outerbox.Bounds.Height / 2 - r2.Height / 2);
            Handle.SetSpotLocation(GoObject.MiddleLeft, Outerbox, GoObject.MiddleRight, -18, 0);
            // Yes is pinned near the top-right corner and No near the bottom-right corner, each 5
            // in from the right edge, clear of the outgoing ports at the middle right.
            _YesText.SetSpotLocation(GoObject.TopRight, Outerbox, GoObject.TopRight, -5, 0);
            _NoText.SetSpotLocation(GoObject.BottomRight, Outerbox, GoObject.BottomRight, -5, 0);
            IncomingPort.SetSpotLocation(GoObject.MiddleRight, Outerbox, GoObject.MiddleLeft, 5, 0);
            OutgoingPorts.SetSpotLocation(GoObject.MiddleLeft, Outerbox, GoObject.MiddleRight, -5, 0);
            CollapsedIncomingPort.SetSpotLocation(GoObject.BottomLeft, Outerbox, GoObject.BottomLeft);
            CollapsedOutgoingPort.SetSpotLocation(GoObject.BottomRight, Outerbox, GoObject.BottomRight);
            NodeImage.Location = new PointF(Outerbox.Bounds.X + 2, Outerbox.Bounds.Y + 4);

            // Centres the image vertically and floors it to a whole pixel; with Y=100, height 40
            // and a 16-high image, y = 112. This replaces the location set just above.
            float y = Outerbox.Bounds.Y + Outerbox.Bounds.Height / 2 - NodeImage.Height / 2;
            y = (float)Math.Floor(y);
            if (FlowColors.USE_NEW_COLORS)
            {
                NodeImage.Location = new PointF(Outerbox.Bounds.X + 8, y);
            }
            else
            {
                NodeImage.Location = new PointF(Outerbox.Bounds.X + 2, y);
            }
        }

    }

}
