/*
 * Describes a Parquet file source template. The constructor sets its name, descriptor and icon.
 * The editor shows the Parquet file page first and the general layout editor second.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateSourceParquet : DataflowTemplateSource
    {
        public DataflowTemplateSourceParquet()
        {
            Name = "ParquetSource";
            Descriptor = Localizable.FlowTemplates.ParquetSource;
            Image = IconManager.GetImage("ParquetFileSource");
        }

        public override Type[] GetEditorPages()
        {
            return
            [
                typeof(WizardPageFileParquetSourceWPF),
                typeof(WizardPageLayoutEditorWPF)
            ];
        }
    }
}
