/*
 * Sets up the Excel file source, edited through the Excel file page and then the general layout
 * editor.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateSourceExcel : DataflowTemplateSource
    {
        public DataflowTemplateSourceExcel()
        {
            Name = "ExcelSource";
            Descriptor = Localizable.FlowTemplates.ExcelSource;
            Image = IconManager.GetImage("Document_Excel");
        }

        public override System.Type[] GetEditorPages()
        {
            return new[]
            {
                typeof(WizardPageFileExcelSourceWPF),
                typeof(WizardPageLayoutEditorWPF)
            };
        }
    }
}
