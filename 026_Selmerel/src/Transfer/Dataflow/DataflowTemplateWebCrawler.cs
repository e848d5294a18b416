using Selmerel.DataTransfer;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
	/// <summary>
	/// Web crawler source entry, configured only through the property grid.
	/// </summary>
	public class DataflowTemplateWebCrawler: DataflowTemplateSource
	{
		public DataflowTemplateWebCrawler()
		{
			Descriptor = Localizable.FlowTemplates.WebCrawler;
			Name = "WebCrawler";
			Image = IconManager.GetImage(Localizable.Images.AILookupIcon);
		}

		public override Type[] GetEditorPages()
		{
			return
			[
				typeof(WizardPagePropertyGrid2),
			];
		}
	}
}
