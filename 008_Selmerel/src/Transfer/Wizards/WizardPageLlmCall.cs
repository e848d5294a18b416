/*
 * Wizard page for an LLM prompt node, built on the Python code page. Outside safe mode it requires
 * a chosen LLM name, rebuilds the item's layout and then applies the Python page's check.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Transfer.AiAgent;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards;

[PageProperties(ImageName = "MapPage", Title = "LLM Prompt", Tooltip = "LLM Prompt")]
public class WizardPageLlmCall : WizardPagePythonCode
{
    protected override Type EditorControlType => typeof(EditorControlLlmCallWPF);

    public override bool CanMoveNext
    {
        get
        {
            if (DesignerContext is { IsSafeMode: true })
                return true;
            
            if (ItemData is AiFlowItemDataLlmCall aiFlowItemDataLlmCall)
            {
                if (string.IsNullOrWhiteSpace(aiFlowItemDataLlmCall.LlmName))
                {
                    InfoBoxWPF.ShowMessage("LLM Name has to be selected to proceed.");
                    return false;
                }

                // The layout is rebuilt before the base check, so it is refreshed even when that
                // check then fails.
                aiFlowItemDataLlmCall.BuildLayout(DesignerContext);
            }
            
            return base.CanMoveNext;
        }
    }
}
