/*
 * Describes the Univariate Time Series Models analytics template. It overrides the base editor
 * with a single univariate layout page and uses the Univariate icon.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
	public class DataflowTemplateUnivariateTimeSeriesModels : DataflowTemplateAnalytics
    {
		public DataflowTemplateUnivariateTimeSeriesModels()
		{
			Name = "Univariate Time Series Models";
            Descriptor = Localizable.FlowTemplates.UnivariateTimeSeriesModels;
            Image = IconManager.GetImage("Univariate");
        }

		public override Type[] GetEditorPages()
		{
			return new Type[]
			{
				typeof(WizardPageUnivariateTimeSeriesModelsLayout),
			};
		}
	}
}
