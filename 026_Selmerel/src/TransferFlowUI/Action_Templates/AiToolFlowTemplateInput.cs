/*
 * Toolbox template for the input step of an AI tool flow, in the AI tool category with the
 * "Request" icon. Its configuration parameter options are hidden. Editing uses only the layout
 * editor page, and the step renders with a dataflow group tree renderer.
 */
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Wizards;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Action_Templates;

public class AiToolFlowTemplateInput : DataflowTemplateSource
{
    public AiToolFlowTemplateInput()
    {
        Category = Localizable.TemplateCategories.AiTool;
        
        Name = nameof(FlowActionTemplateType.AiToolFlowInput);
        
        Descriptor = Localizable.FlowTemplates.AiToolInput;
        
        Image = IconManager.GetImage("Request");
        
        TemplateType = FlowActionTemplateType.AiToolFlowInput;
        
        // Hides the configuration parameter options for this step.
        HideConfigParamOptions = true;
    }

    public override System.Type[] GetEditorPages()
    {
        return [typeof(WizardPageLayoutEditorWPF)];
    }

    public override ITreeRenderer GetRenderer(IFlowItemData itemData)
    {
        return new RDataflowGroupTreeRenderer(itemData);
    }
}
