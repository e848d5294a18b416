/*
 * Wizard page for a workflow step that starts another workflow job, allowing advance only when the
 * job file exists.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls.DataTransfer.Wizards.Workflow_Controls.StartJobControl;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards;

/// <summary>
/// Wizard page class for Start Workflow Job to Workflow
/// </summary>
[PageProperties(ImageName = "MapPage", Title = "Start Workflow Job Properties", Tooltip = "Start Workflow Job Properties")]
public class WizardPageStartWorkflowjobWPF : WizardPageFlowBaseWPF
{
    protected override Type EditorControlType => typeof(StartWorkFlowJobWPF);

    public override bool CanMoveNext
    {
        get
        {
            // Unlike the dataflow page, this tests only that the file exists, not its file type,
            // and the base page's check is not called.
            if (!(ItemData as IFlowItemDataStartJob).JobFilePath.FileExists(false))
            {
                InfoBoxWPF.ShowValidation(Messages.PleaseSpecifyAValidWorkflowFilePath.Text);
                return false;
            }
            return true;
        }
    }
}
