/*
 * Describes the Time Series Smoothing analytics template. It sets only its name, descriptor and
 * icon, so its editor pages come from the analytics base.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
	public class DataflowTemplateTimeSeriesSmoothing : DataflowTemplateAnalytics
    {
		public DataflowTemplateTimeSeriesSmoothing()
		{
           Name = "Time Series Smoothing";
			Descriptor = Localizable.FlowTemplates.TimeSeriesSmoothing;
            Image = IconManager.GetImage(Localizable.Images.TimeSeriesSmoothing);
        }
	}
}
