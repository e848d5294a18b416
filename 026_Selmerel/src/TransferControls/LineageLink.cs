/*
 * A diagram link that draws in black at width 2 normally and in blue at width 3 when highlighted.
 * Setting IsHighlighted reapplies the pen at once through RefreshLink.
 */
using System.Drawing;
using Northwoods.Go;

namespace Selmerel.TransferControls
{
    internal class LineageLink : GoLink
    {
        private readonly Color _HighlightPenColor = Color.Blue;

        private readonly Color _NormalPenColor = Color.Black;


        private float _HighlightWidth = 3;
        private float _NormalWidth = 2;

        private bool _IsHighlighted;
        public bool IsHighlighted
        {
            get { return _IsHighlighted; }
            set
            {
                _IsHighlighted = value;
                RefreshLink();
            }
        }

        /// <summary>
        /// Picks the styling from the current flag; subclasses can override it or either styling
        /// method.
        /// </summary>
        public virtual void RefreshLink()
        {
            if (IsHighlighted)
            {
                LinkHighlight();
            }
            else
            {
                RemoveLinkHighlight();
            }
        }

        protected virtual void RemoveLinkHighlight()
        {
            PenWidth = _NormalWidth;
            PenColor = _NormalPenColor;
        }

        protected virtual void LinkHighlight()
        {
            PenColor = _HighlightPenColor;
            PenWidth = _HighlightWidth;
        }
    }
}
