/*
 * Defines the stateless REST endpoint error handler template in Publishing. It is hidden from the
 * toolbox and edited through one configuration page.
 */
using System;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateRestEndpointErrorHandler : DataflowTemplateWithMeta
    {
        public DataflowTemplateRestEndpointErrorHandler()
        {
            Category = Localizable.TemplateCategories.Publishing;
            Name = "RestErrorHandler";
            Descriptor = Localizable.FlowTemplates.RestErrorHandler;
            Image = IconManager.GetImage("RestHandler");
            IsStateless = true;
            TemplateType = FlowActionTemplateType.RestEndpointErrorHandler;
        }
        /// <summary>
        /// Always hidden, unlike the templates that combine base.ShowInToolbox with a licence
        /// check.
        /// </summary>
        public override bool ShowInToolbox => false;

        public override Type[] GetEditorPages()
        {
            // A single configuration page and nothing else.
            return new[] { typeof(WizardPageRestErrorHandlerConfigWPF) };
        }
    }
}
