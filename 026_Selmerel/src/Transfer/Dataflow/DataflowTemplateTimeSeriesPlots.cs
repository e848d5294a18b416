/*
 * Describes the TimeSeriesPlots visualization. The visualization base supplies the category,
 * expanded state, template type and hidden toolbox entry. This class replaces the icon and adds
 * its name and four editor pages: layout, plot properties, labels and general options.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
	public class DataflowTemplateTimeSeriesPlots: DataflowTemplateVisualization
	{
		public DataflowTemplateTimeSeriesPlots()
		{
			Name = "TimeSeriesPlots";
			Descriptor = Localizable.FlowTemplates.TimeSeriesPlots;
			Image = IconManager.GetImage(Localizable.Images.TimeSeriesPlot);
		}

		public override Type[] GetEditorPages()
		{
            return
            [
                typeof(WizardPageTimeSeriesPlotsLayoutWPF),
                typeof(WizardPageTimeSeriesPlotsPropertiesWPF),
                typeof(WizardPageVisualizationPlotLabelsWPF),
                typeof(WizardPageVisualizationPlotsGeneralOptionsWPF),

            ];
		}
	}
}
