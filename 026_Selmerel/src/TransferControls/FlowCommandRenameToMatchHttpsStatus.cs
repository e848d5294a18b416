/*
 * Renames a REST response action to RESP_, then the numeric HTTP status code, then its lookup key,
 * and makes the name unique. It then refreshes the diagram. Other item data returns at once, and
 * any exception shows in an error box.
 */
using System;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class FlowCommandRenameToMatchHttpsStatus : FlowCommandBase
    {
        public FlowCommandRenameToMatchHttpsStatus()
        {
            Name = GetType().Name;
            Descriptor = Localizable.Commands.FlowCommandRenameToMatchHttpsStatus;
        }

        protected override void Perform()
        {
            try
            {
                if (!(SelectedAction?.ItemData is DataflowItemDataRestResponse restResponse)) return;

                int restStatusCode = (int)restResponse.HttpStatusCode;

                // Example: HttpStatusCode.NotFound with lookup key X gives RESP_404X.
                string newName = $"RESP_{restStatusCode}{restResponse.SelectedCodeLookupKey}";

                var oldname = SelectedAction.Name;
                // The equality check comes before uniquifying, so an action already carrying this
                // name is left alone instead of getting a new suffix.
                if (oldname == newName) return;
                newName = Document.Actions.GetUniqueName(newName);
  
                Document.ObjectRenamed(newName, oldname);

                ((DiagramViewFlowBaseWpf)DiagramView).DiagramDocument.RefreshDiagram();
            }
            catch (Exception x)
            {
                InfoBoxInvoker.ShowError(Form, x);
            }
        }
    }
}
