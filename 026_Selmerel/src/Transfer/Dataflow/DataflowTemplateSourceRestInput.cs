/*
 * Defines the REST input source template in Publishing, with config parameter options hidden. It
 * has three editor pages, and its items are drawn with the group tree renderer that the REST
 * output template also uses.
 */
using System;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;
using Selmerel.TransferControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateSourceRestInput : DataflowTemplateSource
    {
        public DataflowTemplateSourceRestInput()
        {
            Category = Localizable.TemplateCategories.Publishing;
            Name = "RestInput";
            Descriptor = Localizable.FlowTemplates.RestInput;
            Image = IconManager.GetImage("Request");
            TemplateType = FlowActionTemplateType.RestInput;
            HideConfigParamOptions = true;            
        }

        public override Type[] GetEditorPages()
        {
            // The order is input parameters, then API configuration, then request input layout.
            return new[] { typeof(WizardPageRestInputParametersWPF), typeof(WizardPageApiConfigurationWPF), typeof(WizardPageRestRequestInputLayoutWPF) };
        }

        public override ITreeRenderer GetRenderer(IFlowItemData itemData)
        {
            // Builds a new renderer for each call, bound to the given item.
            return new RDataflowGroupTreeRenderer(itemData);
        }
    }
}
