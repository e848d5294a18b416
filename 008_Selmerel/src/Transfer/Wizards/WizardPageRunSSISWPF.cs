/*
 * Wizard page for running an SSIS package. It blocks advancing with an error when the item's
 * program file cannot be found, and otherwise applies the flow base page's checks.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Workflow;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards;

/// <summary>
/// Wizard class for defining settings to RunSSIS
/// </summary>

[PageProperties(ImageName = "MapPage", Title = "Run SSIS Properties", Tooltip = "Run SSIS Job Properties")]
public class WizardPageRunSSISWPF : WizardPageFlowBaseWPF
{
    protected override Type EditorControlType => typeof(RunSSISControlWPF);

    public override bool CanMoveNext
    {
        get
        {
            // The existence check runs before base validation, so a missing program is reported
            // first.
            if (!(ItemData as WorkflowItemDataRunSSIS).ProgramName.FileExists(false))
            {
                InfoBoxWPF.ShowError(Messages.DTExecNotFound.Text);
                return false;
            }
            return base.CanMoveNext;
        }
    }
}
