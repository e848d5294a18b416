/*
 * Wizard page that hosts a layout editor control for its flow item. Its action-change handling
 * adds nothing and passes straight to the flow base page.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Controls.DataTransfer.Wizards;
using Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards;

[PageProperties(ImageName = "MapPage", Title = "Python Editor", Tooltip = "Python Editor")]
public class WizardPageAgentState : WizardPageFlowBaseWPF
{
    protected override Type EditorControlType => typeof(LayoutEditorControlWPF);

    protected override void OnActionChanged()
    {
        base.OnActionChanged();
    }
}
