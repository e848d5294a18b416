/*
 * Shows a data profile of the selected action in the Statistics dock window. It is left out of the
 * popup for analytics items and for items that support visualization. When the open document is
 * not a dataflow document, a new DataflowDocument holding only the selected action is built for
 * profiling.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class FlowCommandQuickProfile : FlowCommandViewBase
    {
        public FlowCommandQuickProfile()
        {
            Name = "FlowCommandQuickProfile";
            Descriptor = Localizable.Commands.FlowCommandQuickProfile;
        }

        public override bool PopupEnabled
        {
            get { return base.PopupEnabled && !(SelectedAction.ItemData is DataflowItemDataAnalytics) && !(SelectedAction.ItemData is ISupportsVisualization); }
        }

        protected override void PerformView()
        {
            var control = (DataStatisticsControlWPF)IdeManager.Instance.GetDockableWindowInnerControl(DockWindows.Statistics);
            // Example: in a workflow document with action Load selected, the profile runs on a
            // fresh DataflowDocument whose Actions hold just Load.
            var doc = Document as DataflowDocument ?? new DataflowDocument { Actions = { SelectedAction } };

            if (control != null)
            {
                control.ShowProfile(doc, SelectedAction.Name);
                
                IdeManager.Instance.ActivateDockableWindow(DockWindows.Statistics);
            }
        }
    }
}
