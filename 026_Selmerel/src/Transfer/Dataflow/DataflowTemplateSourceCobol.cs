/*
 * Sets up the COBOL file source, edited through the COBOL file page and then a COBOL layout page
 * in place of the general layout editor.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateSourceCobol : DataflowTemplateSource
    {
        public DataflowTemplateSourceCobol()
        {
            Name = "COBOLSource";
            Descriptor = Localizable.FlowTemplates.COBOLSource;
            Image = IconManager.GetImage("CobolFilePage");
        }

        public override System.Type[] GetEditorPages()
        {
            return new[]
            {
                typeof(WizardPageFileCobolSourceWPF),
                typeof(WizardPageLayoutCobolSourceWPF)
            };
        }
    }
}
