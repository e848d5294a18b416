/*
 * Deletes the selected action and reroutes the maps around it. Enabled is the popup check, which
 * asks the document whether that removal and rerouting is allowed. A TransferException is shown
 * with its message inserted into the localized could-not-delete text.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class FlowCommandRemoveAction : FlowCommandBase
    {
        public FlowCommandRemoveAction()
        {
            Descriptor = Localizable.Commands.FlowCommandRemoveAction;
        }

        public override bool PopupEnabled
        {
            get { return base.PopupEnabled && Document.CanRemoveActionAndReroute(SelectedAction.Name); }
        }

        public override bool Enabled
        {
            get { return PopupEnabled; }
        }

        protected override void Perform()
        {
            try
            {
                var flowDocumentItemAction = SelectedAction;

                Document.RemoveActionAndRerouteMaps(flowDocumentItemAction.Name);
            }
            catch (TransferException ex)
            {
                InfoBoxWPF.ShowError(ex, string.Format(Localizable.Messages.CouldNotDeleteAction_P0.Text, ex.Message));
            }
        }
    }
}
