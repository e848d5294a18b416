using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;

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
