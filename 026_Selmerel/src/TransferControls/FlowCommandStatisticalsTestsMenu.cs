/*
 * Shows the same Statistics-window profile as the quick profile command, offered only for source
 * or destination items with a non-tree layout.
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
    public class FlowCommandStatisticalsTestsMenu : FlowCommandBase
    {
        public FlowCommandStatisticalsTestsMenu()
        {
            Descriptor = Localizable.Commands.FlowCommandStatisticalTests;
        }

        public override bool PopupEnabled
        {
            get
            {
                // Each check is null-conditional: with no selection the first test is false. The
                // Layout access runs only after the item data is known to be
                // DataflowItemDataWithLayout.
                return (SelectedAction?.ItemData is DataflowItemDataWithLayout && !(SelectedAction?.ItemData as DataflowItemDataWithLayout).Layout.IsTreeLayout && 
                        ((SelectedAction?.ItemData is DataflowItemDataSource) ||(SelectedAction?.ItemData is DataflowItemDataDestination)));
            }
        }
        protected override void Perform()
        {
            var control = (DataStatisticsControlWPF)IdeManager.Instance.GetDockableWindowInnerControl(DockWindows.Statistics);
            // Without a dataflow document, a one-action DataflowDocument is built to profile.
            var doc = Document as DataflowDocument ?? new DataflowDocument
                { Actions = { SelectedAction } };

            if (control != null)
            {
                control.ShowProfile(doc, SelectedAction.Name);

                IdeManager.Instance.ActivateDockableWindow(DockWindows.Statistics);
            }
        }
    }
}
