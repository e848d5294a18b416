using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards;

/// <summary>
/// Wizard class for defining settings to RunProgram
/// </summary>
[PageProperties(ImageName = "MapPage", Title = "Run Program Properties", Tooltip = "Run Program Job Properties")]
public class WizardPageRunProgramWPF : WizardPageFlowBaseWPF
{
    /// <summary>
    /// Uses the base page's validation unchanged.
    /// </summary>
    protected override Type EditorControlType => typeof(RunProgramControlWPF);
}
