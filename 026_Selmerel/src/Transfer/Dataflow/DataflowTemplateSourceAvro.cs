/*
 * Sets up the Avro file source, edited through the Avro file page and then an Avro layout editor
 * in place of the general layout editor used by the delimited and Excel sources.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateSourceAvro : DataflowTemplateSource
    {
        public DataflowTemplateSourceAvro()
        {
            Name = "AvroSource";
            Descriptor = Localizable.FlowTemplates.AvroSource;
            Image = IconManager.GetImage("AvroFileSource");
        }

        public override System.Type[] GetEditorPages()
        {
            return new[]
            {
                typeof (WizardPageFileAvroSourceWPF),
                typeof (WizardPageAvroLayoutEditorWPF)
            };
        }
    }
}
