/*
 * Registers the IncomingPort and OutgoingPort template parts of an AI node control in its node
 * data's dictionary. It does this on Refresh and again on OnApplyTemplate. The keys are the node
 * key plus "In" or "Out", prefixed with "overview" when the control sits inside an Overview
 * diagram, so the two views do not collide.
 */
using Selmerel.DataModel;
using Selmerel.UserInterface.WPF;
using Northwoods.GoXam;
using System.Linq;
using System.Windows.Controls;

namespace Selmerel.TransferFlowUI
{
    public class AiNodeControl : BaseNodeControl
    {
        public AiNodeControl()
        {
            // Rows in this node are not sortable.
            AllowSorting = false;
        }
        
        public override BaseNodeControl GetSelectedNodeControl()
        {
            // Returns the first selected AI node control, or null when none is selected.
            return Selection.OfType<AiNodeControl>().FirstOrDefault();
        }

        public override void Refresh()
        {
            base.Refresh();

            var outgoingPort =
                (Port)Template.FindName("OutgoingPort",
                    this);
            var incomingPort =
                (Port)Template.FindName("IncomingPort",
                    this);
            // For key "N1" the keys are "overviewN1Out" inside the overview and "N1Out" in the
            // main diagram.
            var keyPrefix = this.FindVisualParent<Northwoods.GoXam.Diagram>() is Overview ? "overview" : string.Empty;

            // A template without the named part registers nothing for that direction.
            if (outgoingPort != null)
            {
                Data.AddToDictionary(keyPrefix + Data.Key + "Out", outgoingPort);
            }

            if (incomingPort != null)
            {
                Data.AddToDictionary(keyPrefix + Data.Key + "In", incomingPort);
            }
        }


        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            var outgoingPort =
                (Port)Template.FindName("OutgoingPort",
                    this);
            var incomingPort =
                (Port)Template.FindName("IncomingPort",
                    this);

            var keyPrefix = this.FindVisualParent<Northwoods.GoXam.Diagram>() is Overview ? "overview" : string.Empty;

            if (outgoingPort != null)
            {
                Data.AddToDictionary(keyPrefix + Data.Key + "Out", outgoingPort);
            }

            if (incomingPort != null)
            {
                Data.AddToDictionary(keyPrefix + Data.Key + "In", incomingPort);
            }

            // The template part named "outgoingList" becomes the scroll container.
            ScrollViewerContainer = (Control)Template.FindName("outgoingList", this);
        }
    }
}
