/*
 * Checks the subflow page without consulting base.CanMoveNext. The subflow path must pass
 * validation for FileType.Df, the file must exist, and the loaded runtime document must define
 * both a subflow input and inbound metadata. Each failure shows its own message and blocks the
 * forward move.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Subflow Properties", Tooltip = "Subflow Properties")]
    public class WizardPageSubflowWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(SubflowEditorControlWPF);

        public override bool CanMoveNext
        {
            get
            {
                var itemData = ItemData as DataflowItemDataSubflow;

                // The collection expression makes FileType.Df the only accepted type; with null
                // item data, a null path reaches the validator.
                if (!WizardFilePathValidator.IsValid(itemData?.SubflowFilePath.UncPath, [FileType.Df]))
                {
                    InfoBoxWPF.ShowValidation(Localization.Localizable.Messages.PleaseSpecifyAValidSubflowFilePath.Text);
                    return false;
                }

                if (!FilePath.FileExists(itemData?.SubflowFilePath.UncPath))
                {
                    InfoBoxWPF.ShowValidation(Localization.Localizable.Messages.FileDoesNotExist.Text);
                    return false;
                }

                var subflow = itemData?.RuntimeDocument;
                var subflowInput = subflow?.GetInboundMeta();

                // The subflow input and the inbound metadata must both be non-null; if either is
                // missing, an error is shown and the move is blocked.
                if (subflow?.GetSubflowInput() is null || subflowInput == null)
                {
                    InfoBoxWPF.ShowError("The subflow doesn't seem to have a valid input defined. Please check the " +
                                      "subflow and try again.");
                    return false;
                }

                return true;
            }
        }
    }
}
