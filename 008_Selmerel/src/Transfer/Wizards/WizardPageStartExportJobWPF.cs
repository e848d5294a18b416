using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards;

/// <summary>
/// Wizard page class for Start Export Job to Workflow
/// </summary>
[PageProperties(ImageName = "MapPage", Title = "Start Export Job Properties", Tooltip = "Start Export Job Properties")]
public class WizardPageStartExportJobWPF : WizardPageFlowBaseWPF
{
    /// <summary>
    /// Uses the base page's validation unchanged.
    /// </summary>
    protected override Type EditorControlType => typeof(StartExportJobWPF);
}
