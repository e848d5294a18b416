/*
 * Describes the MQSource template with its descriptor and icon. Its editor has a single input
 * page, and its toolbox visibility and category are left to the base class.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateSourceMq : DataflowTemplateSource
    {
        public DataflowTemplateSourceMq()
        {
            Name = "MQSource";
            Descriptor = Localizable.FlowTemplates.MqSource;
            Image = IconManager.GetImage("MessageQueueSource");
        }

        public override Type[] GetEditorPages()
        {
            return
            [
                typeof(WizardPageEventMqInputWPF)
            ];
        }
    }
}
