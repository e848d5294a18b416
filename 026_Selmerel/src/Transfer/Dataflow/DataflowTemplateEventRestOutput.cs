/*
 * Defines the stateless REST output destination template in Publishing. Its editor has four pages:
 * response configuration, output layout, output parameters and response options. Items are drawn
 * with the group tree renderer.
 */
using System;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;
using Selmerel.TransferControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateEventRestOutput : DataflowTemplateDestination
    {
        public DataflowTemplateEventRestOutput()
        {
            Category = Localizable.TemplateCategories.Publishing;
            Name = "RestOutput";
            Descriptor = Localizable.FlowTemplates.RestOutput;
            // The icon is looked up by the literal name "Response", not through a
            // Localizable.Images entry.
            Image = IconManager.GetImage("Response");
            IsStateless = true;
            TemplateType = FlowActionTemplateType.RestOutput;
        }

        public override Type[] GetEditorPages()
        {
            // Pages follow array order, from response configuration to the publishing response
            // options.
            return new[] { typeof(WizardPageRestResponseConfigurationWPF), 
            typeof(WizardPageRestResponseOutputLayoutWPF), 
            typeof(WizardPageRestOutputParametersWPF), 
            typeof(WizardPagePublishingResponseOptionsWPF) };
        }
        public override ITreeRenderer GetRenderer(IFlowItemData itemData)
        {
            // Uses the same group renderer as DataflowTemplateSourceRestInput.
            return new RDataflowGroupTreeRenderer(itemData);
        }
    }
}
