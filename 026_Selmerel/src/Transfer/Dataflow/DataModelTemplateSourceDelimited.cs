/*
 * Describes a delimited file source for the data model that is kept out of the toolbox. The
 * constructor sets its name, descriptor and icon, and GetEditorPages returns the wizard pages in
 * the order they are shown.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
	public class DataModelTemplateSourceDelimited : DataflowTemplateSource
	{
		public override bool ShowInToolbox
        {
            get { return false; }
        }

		public DataModelTemplateSourceDelimited()
		{
			Name = "DelimitedSourceDataModel";
			Descriptor = Localizable.FlowTemplates.DelimitedSource;
			Image = IconManager.GetImage("DelimitedFileSource");
		}

		public override Type[] GetEditorPages()
		{
			return
			[
				typeof(WizardPageFileDelimitedSourceWPF),
				typeof(WizardPageLayoutEditorImportSourceWPF),
				typeof(WizardPageDataModelFileSourceWPF)
			];
		}
	}
}
