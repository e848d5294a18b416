using System;
using Selmerel.BaseControls;
using Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.Contained_Controls.Workflow_Controls.Run_Sql_Control;

namespace Selmerel.Transfer.Wizards;

/// <summary>
/// Wizard page class for Creating Run Sql Workflow
/// </summary>
[PageProperties(ImageName = "MapPage", Title = "Run Sql File Properties", Tooltip = "Run Sql File Properties")]
public class WizardPageRunSqlFileWPF : WizardPageFlowBaseWPF
{
    /// <summary>
    /// Uses the base page's validation unchanged.
    /// </summary>
    protected override Type EditorControlType => typeof(RunSqlFileControlWPF);
}
