using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;


namespace Selmerel.Transfer.Wizards;

/// <summary>
/// Wizard page class for Creating Run Sql Workflow
/// </summary>
[PageProperties(ImageName = "MapPage", Title = "Run Sql Properties", Tooltip = "Run Sql Properties")]
public class WizardPageRunSqlWPF : WizardPageFlowBaseWPF
{
    /// <summary>
    /// Uses the base page's validation unchanged.
    /// </summary>
    protected override Type EditorControlType => typeof(RunSqlStatementControlWPF);
}
