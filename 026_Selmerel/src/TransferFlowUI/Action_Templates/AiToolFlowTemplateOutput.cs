/*
 * Toolbox template for the output step of an AI tool flow, in the AI tool category with the
 * "Response" icon and marked stateless. Editing uses only the layout editor page, and the step
 * renders with a dataflow group tree renderer.
 */
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Wizards;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Action_Templates;

public class AiToolFlowTemplateOutput : DataflowTemplateSource
{
    public AiToolFlowTemplateOutput()
    {
        Category = Localizable.TemplateCategories.AiTool;
        
        // ToString on an enum member gives its name, the same text nameof gives in the input
        // template.
        Name = FlowActionTemplateType.AiToolFlowOutput.ToString();
        
        Descriptor = Localizable.FlowTemplates.AiToolOutput;
        
        Image = IconManager.GetImage("Response");
        
        IsStateless = true;
        
        TemplateType = FlowActionTemplateType.AiToolFlowOutput;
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
