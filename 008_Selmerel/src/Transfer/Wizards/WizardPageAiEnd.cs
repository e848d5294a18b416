using System;
using Selmerel.BaseControls;
using Selmerel.Controls;

namespace Selmerel.Transfer.Wizards;

[PageProperties(ImageName = "MapPage", Title = "End", Tooltip = "End")]
public class WizardPageAiEnd : WizardPageFlowBaseWPF
{
    protected override Type EditorControlType => typeof(EditorControlAiEndWPF);
}
