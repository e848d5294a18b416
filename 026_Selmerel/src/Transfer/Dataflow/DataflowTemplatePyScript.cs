/*
 * Sets up the PyScript set transformation with four pages: layout editor, the PyScript page, an
 * output directory page and general plot options.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplatePyScript : DataflowTemplateSetTransformation
    {
        public DataflowTemplatePyScript()
        {
            Image = IconManager.GetImage("PyScript");
            Name = "PyScript";
            Descriptor = Localizable.FlowTemplates.PyScript;
        }

        public override System.Type[] GetEditorPages()
        {
            return new []
            { 
                typeof(WizardPageLayoutEditorWPF),
                typeof(WizardPagePyScriptWPF),
                typeof(WizardPageRScriptOutputDirWPF),
                typeof(WizardPageVisualizationPlotsGeneralOptionsWPF)
            };
        }
    }
}
