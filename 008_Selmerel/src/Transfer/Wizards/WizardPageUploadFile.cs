/*
 * Wizard page for an upload-file step whose CanMoveNext checks the local file path before the
 * wizard moves on.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Workflow;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Start Dataflow Job Properties", Tooltip = "Start Dataflow Job Properties")]
    public class WizardPageUploadFile : WizardPageFlowBase
    {
        protected override Type EditorControlType
        {
            get
            {
                return typeof(UploadFileControl);
            }
        }

        /// <summary>
        /// Only a LocalPath that is set yet names a missing file blocks moving on; a null LocalPath
        /// passes. When it blocks, the page shows the localized dataflow-file-path message.
        /// </summary>
        public override bool CanMoveNext
        {
            get
            {
                if (((WorkflowItemDataUploadFile)ItemData).LocalPath != null && !((WorkflowItemDataUploadFile)ItemData).LocalPath.FileExists())
                {
                    InfoBox.ShowValidation(Selmerel.Localization.Localizable.Messages.PleaseSpecifyAValidDataflowFilePath.Text);
                    return false;
                }

                return true;
            }
        }
    }
}
