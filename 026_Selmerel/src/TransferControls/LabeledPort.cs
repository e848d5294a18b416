/*
 * Wraps an existing port in a horizontal row with a text label placed before it, and makes the row
 * itself act as that port. Every IGoPort and IGoGraphPart member forwards to the wrapped port, so
 * links, link checks and user data all live on the inner object. The constructor sets orientation
 * and spacing, then Init adds the label and the port while layout is suppressed.
 */
using System.Collections.Generic;
using System.Drawing;
using Northwoods.Go;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Creates labeled port to display on Mapping Node
    /// </summary>
    public class LabeledPort : GoListGroup, IGoPort, IGoGraphPart
    {
        /// <summary>
        /// Must also be a GoObject, because Init casts it to add it as a child.
        /// </summary>
        private readonly IGoPort _Port;
        private GoText _Text;
        public LabeledPort(IGoPort port)
        {
            _Port = port;
            TextWidth = 50;
            Orientation = Orientation.Horizontal;
            Spacing = 5;
            Init();
        }

        private float TextWidth { get; set; }
        /// <summary>
        /// Reads and writes the FlowText created in Init, so it is only usable after construction
        /// finishes.
        /// </summary>
        public string Label { get { return _Text.Text; } set { _Text.Text = value; } }


        #region Port Methods

        public void AddDestinationLink(IGoLink l)
        {
            _Port.AddDestinationLink(l);
        }

        public void AddSourceLink(IGoLink l)
        {
            _Port.AddSourceLink(l);
        }

        public bool CanLinkFrom()
        {
            return _Port.CanLinkFrom();
        }

        public bool CanLinkTo()
        {
            return _Port.CanLinkTo();
        }

        public void ClearLinks()
        {
            _Port.ClearLinks();
        }

        public bool ContainsLink(IGoLink l)
        {
            return _Port.ContainsLink(l);
        }

        public IGoLink[] CopyLinksArray()
        {
            return _Port.CopyLinksArray();
        }

        public IEnumerable<IGoLink> DestinationLinks
        {
            get { return _Port.DestinationLinks; }
        }

        public int DestinationLinksCount
        {
            get { return _Port.DestinationLinksCount; }
        }

        public bool IsValidLink(IGoPort toPort)
        {
            return _Port.IsValidLink(toPort);
        }

        public IEnumerable<IGoLink> Links
        {
            get { return _Port.Links; }
        }

        public int LinksCount
        {
            get { return _Port.LinksCount; }
        }

        /// <summary>
        /// Reports the inner port's node rather than looking at this group's parent.
        /// </summary>
        public IGoNode Node
        {
            get { return _Port.Node; }
        }

        public void OnLinkChanged(IGoLink link, int subhint, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect)
        {
            _Port.OnLinkChanged(link, subhint, oldI, oldVal, oldRect, newI, newVal, newRect);
        }

        public void RemoveLink(IGoLink l)
        {
            _Port.RemoveLink(l);
        }

        public IEnumerable<IGoLink> SourceLinks
        {
            get { return _Port.SourceLinks; }
        }

        public int SourceLinksCount
        {
            get { return _Port.SourceLinksCount; }
        }

        #endregion

        #region IGoGraphPart Methods
        /// <summary>
        /// Returns the inner port's GoObject, not this group, so code that resolves a graph part to
        /// its object reaches the inner port.
        /// </summary>
        public GoObject GoObject
        {
            get { return _Port.GoObject; }
            set { _Port.GoObject = value; }
        }

        public int UserFlags
        {
            get { return _Port.UserFlags; }
            set { _Port.UserFlags = value; }
        }

        public object UserObject
        {
            get { return _Port.UserObject; }
            set { _Port.UserObject = value; }
        }

        #endregion

        private void Init()
        {
            // Keeps LayoutChildren from running until both the label and the port are added; label
            // first puts it on the left.
            Initializing = true;
            _Text = new FlowText();

            Add(_Text);
            Add((GoObject)_Port);
            Initializing = false;
        }

        /// <summary>
        /// Skips layout while Init is still adding children.
        /// </summary>
        public override void LayoutChildren(GoObject childchanged)
        {
            if (Initializing)
                return;

            base.LayoutChildren(childchanged);
        }
    }
}
