/*
 * Describes a JSON source template by setting its name, descriptor and icon. Unlike the data model
 * sources, it leaves ShowInToolbox to the base class. Its editor pairs a file page with a JSON
 * layout page.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateSourceJson : DataflowTemplateSource
    {
        public DataflowTemplateSourceJson()
        {
            Name = "JsonSource";
            Descriptor = Localizable.FlowTemplates.JsonSource;
            Image = IconManager.GetImage("Document_JSON");
        }

        public override Type[] GetEditorPages()
        {
            return
            [
                typeof(WizardPageFileJsonSourceWPF),
                typeof(WizardPageJsonSourceLayoutWPF)
            ];
        }
    }
}
