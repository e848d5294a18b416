/*
 * Sets up the RScript set transformation, edited through the layout editor, the RScript page and
 * the RScript output layout page, in that order.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateRScript : DataflowTemplateSetTransformation
    {
        public DataflowTemplateRScript()
        {   
            Image = IconManager.GetImage("RExe");
            Name = "RScript";
            Descriptor = Localizable.FlowTemplates.RScript;
        }

        public override System.Type[] GetEditorPages()
        {
            // Returns three pages and, unlike PyScript, no output directory or plot options page.
            return new System.Type[]
            {
                typeof (WizardPageLayoutEditorWPF),    
                typeof (WizardPageRScriptWPF),
                typeof (WizardPageRScriptOutputLayoutWPF),
            };
        }
    }
}
