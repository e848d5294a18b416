/*
 * Describes an SapBapi read template built on the ERP template base. The constructor puts it in
 * the Sources category with the ErpSource template type. ShowInToolbox is forced to true, and the
 * editor asks for the connection before the function name.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateSourceSapBapi : DataflowTemplateErp
    {
        public DataflowTemplateSourceSapBapi()
        {
            Category = Localizable.TemplateCategories.Sources;
            Name = "SapBapiRead";
            Descriptor = Localizable.FlowTemplates.SapBapiSource;
            TemplateType = FlowActionTemplateType.ErpSource;
            Image = IconManager.GetImage(Localizable.Images.SapBapi);
        }

        public override bool ShowInToolbox => true;

        public override Type[] GetEditorPages()
        {
            return
            [
                typeof(WizardPageSapBapiConnectionWPF),
                typeof(WizardPageSapBapiFunctionNameWPF)
            ];
        }
    }
}
