/*
 * Wizard page for the properties of an LLM call item. Outside safe mode, a blank or
 * whitespace-only LLM name blocks advancing with a message.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Transfer.AiAgent;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards;

[PageProperties(ImageName = "MapPage", Title = "LLM Properties", Tooltip = "LLM Properties")]
public class WizardPageLlmOptions : WizardPagePythonCode
{
    protected override Type EditorControlType => typeof(EditorControlLlmOptionsWPF);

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
                
                // The layout is rebuilt from the designer context before the Python page's check,
                // so it takes effect whether or not that check passes.
                aiFlowItemDataLlmCall.BuildLayout(DesignerContext);
            }
            
            return base.CanMoveNext;
        }
    }
}
