/*
 * Wizard page for a workflow step that starts a dataflow job. It lets the user advance only when
 * the job file path passes the wizard validator for dataflow files, and a failure shows a
 * validation message.
 */
using System;
using System.IO;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;


namespace Selmerel.Transfer.Wizards;

/// <summary>
/// Wizard page class for Start Dateflow to Workflow
/// </summary>
[PageProperties(ImageName = "MapPage", Title = "Start Dataflow Job Properties", Tooltip = "Start Dataflow Job Properties")]
public class WizardPageStartDataflowjobWPF : WizardPageFlowBaseWPF
{
    protected override Type EditorControlType => typeof(StartDataFlowJobWPF);
    public override bool CanMoveNext
    {
        get
        {
            // This path check alone decides the result; the base page's check is not called.
            if (!WizardFilePathValidator.IsValid(((IFlowItemDataStartJob)ItemData).JobFilePath.Path, [FileType.Df]))
            {
                InfoBoxWPF.ShowValidation(Messages.PleaseSpecifyAValidDataflowFilePath.Text);
                return false;
            }
            return true;
        }
    }

    private DesignerContext _DesignerContext;
}
