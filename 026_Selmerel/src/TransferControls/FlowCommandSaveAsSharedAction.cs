/*
 * Saves the selected action to a shared action file the user picks. The popup offers it only when
 * exactly one action is selected and it is not already shared. A blank returned path ends the
 * command before saving, and save exceptions show in an error box.
 */
using System;

using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class FlowCommandSaveAsSharedAction : FlowCommandBase
    {
        public FlowCommandSaveAsSharedAction()
        {
            Descriptor = Localizable.Commands.FlowCommandSaveAsSharedAction;
        }

        public override bool PopupEnabled
        {
            get
            {

                var selectedSingleAction = SelectedAction;

                return selectedSingleAction != null && !selectedSingleAction.IsSharedItem && SelectedActions.Length == 1;
            }
        }

        protected override void Perform()
        {
            var fileName = GetFileToWrite(Localizable.Strings.SharedActionFilePath, FileType.Shared, "SharedActionFile", null);
            if (string.IsNullOrWhiteSpace(fileName)) return;


            try
            {
                Document.SaveAsSharedAction(SelectedAction.Name, fileName);
            }
            catch (Exception x)
            {
                InfoBoxInvoker.ShowError(Form, x);
            }
        }
    }
}
