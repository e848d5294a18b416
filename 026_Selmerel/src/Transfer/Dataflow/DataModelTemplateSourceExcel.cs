/*
 * Describes an Excel source for the data model that is hidden from the toolbox. Its wizard pages
 * match the delimited variant's except the first, which is the Excel file page. The constructor
 * sets its name, descriptor and icon.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
	public class DataModelTemplateSourceExcel : DataflowTemplateSource
	{
		public override bool ShowInToolbox
        {
            get { return false; }
        }

		public DataModelTemplateSourceExcel()
		{
			Name = "ExcelSourceDataModel";
			Descriptor = Localizable.FlowTemplates.ExcelSource;
			Image = IconManager.GetImage("Document_Excel");
		}

		public override Type[] GetEditorPages()
		{
			return
			[
				typeof(WizardPageFileExcelSourceWPF),
				typeof(WizardPageLayoutEditorImportSourceWPF),
				typeof(WizardPageDataModelFileSourceWPF)
			];
		}
	}
}
