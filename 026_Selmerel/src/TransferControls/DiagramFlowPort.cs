/*
 * Base port for flow diagram nodes: a 7x7 black diamond that cannot be selected or rescaled, with
 * every IsValid* linking flag of GoDiagram turned off. The spot constructor uses one spot for both
 * the from and the to end of links.
 */
using Northwoods.Go;
using System.Drawing;

namespace Selmerel.TransferControls
{
    public class DiagramFlowPort : SelmerelPort
    {      
        private GoPortStyle _DefaultStye = GoPortStyle.Diamond;

        public DiagramFlowPort()
        {
            Selectable = false;
            AutoRescales = false;
            Size = new SizeF(7, 7);
            DefaultStyle = GoPortStyle.Diamond;
            BrushColor = Color.Black;

            IsValidFrom = false;
            IsValidTo = false;
            IsValidSelfNode = false;
            IsValidSingleLink = false;
            IsValidDuplicateLinks = false;
        }

        public DiagramFlowPort(int spot) : this()
        {
            FromSpot = spot;
            ToSpot = spot;
        }

        /// <summary>
        /// Setting DefaultStyle also applies it to Style at once. DiagramFlowOutPort restores this
        /// style when a port's last link is removed.
        /// </summary>
        public GoPortStyle DefaultStyle
        {
            get { return _DefaultStye; }
            set
            {
                _DefaultStye = value;
                Style = DefaultStyle;
            }
        }
    }
}
