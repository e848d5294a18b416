/*
 * Describes the Subflow template, a set transformation with the Subflow template type whose editor
 * has a single subflow page.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateSubflowTransformation : DataflowTemplateSetTransformation
    {
        public DataflowTemplateSubflowTransformation()
        {
            Name = "Subflow";
            Descriptor = Localizable.FlowTemplates.Subflow;
            Image = IconManager.GetImage("Subflow");
            TemplateType = FlowActionTemplateType.Subflow;
            // Adds the mark-detached command to the context commands, appending it to anything the
            // base constructor already put there.
            ContextCommandTypes.AddRange([new FlowCommandMarkDetached()]);
        }

        public override Type[] GetEditorPages()
        {
            return
                [
                    typeof(WizardPageSubflowWPF),
                ];
        }
    }
}
