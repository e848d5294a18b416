/*
 * Wizard page that edits an LLM call's structured output template in the layout editor. It binds
 * the template before the base action-change handling runs.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Controls.DataTransfer.Wizards;
using Selmerel.Core;
using Selmerel.Transfer.AiAgent;
using Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes;

namespace Selmerel.Transfer.Wizards;

[PageProperties(ImageName = "MapPage", Title = "Structured Output", Tooltip = "Structured Output")]
public class WizardPageStructuredOutput : WizardPageFlowBaseWPF
{
    protected override Type EditorControlType => typeof(LayoutEditorControlWPF);

    protected override void OnActionChanged()
    {
        // The editor is bound to the item's template, not to the item itself.
        if (ItemData is AiFlowItemDataLlmCall itemData)
            if (editorControl is LayoutEditorControlWPF layoutEditorControlWpf)
                layoutEditorControlWpf.ItemData = itemData.Template;
        
        base.OnActionChanged();
    }
}
