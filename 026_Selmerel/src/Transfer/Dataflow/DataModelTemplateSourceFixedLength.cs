/*
 * Describes a fixed-length file source for the data model that is hidden from the toolbox. The
 * constructor sets its name, descriptor and icon.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
	public class DataModelTemplateSourceFixedLength : DataflowTemplateSource
	{
		public override bool ShowInToolbox
        {
            get { return false; }
        }

		public DataModelTemplateSourceFixedLength()
		{
			Name = "FixedSourceDataModel";
			Descriptor = Localizable.FlowTemplates.FixedLengthSource;
			Image = IconManager.GetImage("FixedLengthFileSource");
		}

		/// <summary>
		/// The four pages run in order: file settings, the field markers page, the import layout
		/// and the data model page. The markers page is the one page the delimited and Excel
		/// variants do not have.
		/// </summary>
		public override Type[] GetEditorPages()
		{
			return
			[
				typeof(WizardPageFileFixedLengthSourceWPF),
				typeof(WizardPageFixedLengthMarkersWPF),
				typeof(WizardPageLayoutEditorImportSourceWPF),
				typeof(WizardPageDataModelFileSourceWPF)
			];
		}
	}
}
