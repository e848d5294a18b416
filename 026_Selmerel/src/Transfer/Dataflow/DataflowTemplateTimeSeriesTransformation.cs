/*
 * Describes the TimeSeriesTransformation set transformation, which uses the same Univariate icon
 * as the univariate models template. Its editor shows the analytics layout page first and the
 * transformation properties page second.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
	public class DataflowTemplateTimeSeriesTransformation : DataflowTemplateSetTransformation
	{
		public DataflowTemplateTimeSeriesTransformation()
		{
            Name = "TimeSeriesTransformation";
			Descriptor = Localizable.FlowTemplates.TimeSeriesTransformation;
			Image = IconManager.GetImage("Univariate");
        }

		public override Type[] GetEditorPages()
		{
			return new Type[]
			{
				typeof(WizardPageAnalyticsLayoutWPF),
				typeof(WizardPageTimeSeriesTransformationPropertiesWPF),
			};
		}
	}
}
