/*
 * Describes the Table dashboard tile template with the Table template type. It hides the general
 * options, and its editor shows the layout followed by the HTML table properties page.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
	public class DataflowTemplateTable : DataflowTemplateBase
	{
		public DataflowTemplateTable()
		{
			Name = "Table";
			Descriptor = Localizable.FlowTemplates.Table;
			Image = IconManager.GetImage(Localizable.Images.Table);
			TemplateType = FlowActionTemplateType.Table;
			HideGeneralOptions = true;
			Category = Localizable.TemplateCategories.DashboardTiles;
		}

		public override Type[] GetEditorPages()
		{
			return
			[
				typeof(WizardPageLayoutEditorWPF),
				typeof(WizardPageHtmlTablePropertiesWPF),
			];
		}
	}
}
