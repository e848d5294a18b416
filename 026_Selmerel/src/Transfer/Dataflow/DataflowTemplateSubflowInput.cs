/*
 * Describes the input node of a subflow. It is a set transformation in the Subflow category with
 * the SubflowInput template type, and it is edited through a single layout editor page.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateSubflowInput : DataflowTemplateSetTransformation
    {
        public DataflowTemplateSubflowInput()
        {
            Name = "SubflowInput";
            Descriptor = Localizable.FlowTemplates.SubflowInput;
            Category = Localizable.TemplateCategories.Subflow;
            Image = IconManager.GetImage("subflowInput");
            TemplateType = FlowActionTemplateType.SubflowInput;
        }

        public override Type[] GetEditorPages()
        {
            return
            [
                typeof(WizardPageLayoutEditorWPF)
            ];
        }
    }
}
