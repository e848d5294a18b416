/*
 * Renders time-series plots to HTML. The constructor picks a handler from the plot type: seasonal,
 * decomposition, autocorrelation or line. Any other type throws NotImplementedException. Callers
 * feed records to Process, bracketing each embedded data block with StartConsuming and
 * StopConsuming when several files are read. EndOfInput finishes the handler, closes the embedded
 * data and sets dimensions. It then writes options and closing code, closes the writer and stores
 * the HTML path on the model.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.Dataflow;
using Selmerel.Visualization;
using System;
using System.Linq;

namespace Selmerel.Transfer.Dataflow
{
	internal class TimeSeriesPlotsTransformationPlotProcessor : PlotProcessorBase
	{
		private readonly DataflowItemDataTimeSeriesPlots TimeSeriesPlotsModel;

		public TimeSeriesPlotsTransformationPlotProcessor(DataflowRuntimeContext context, DataflowItemDataTimeSeriesPlots timeSeriesPlotsModel) : base(context, timeSeriesPlotsModel)
		{
			TimeSeriesPlotsModel = timeSeriesPlotsModel;
			Context = context;

			switch (timeSeriesPlotsModel.PlotProperties.plotType)
			{
				case PlotType.Seasonal:

					plotHandler = new PlotHandlerSeasonalPlot(plotProvider);
					break;

				case PlotType.Decomposition:
					plotHandler = new PlotHandlerDecompositionPlot(plotProvider);
					break;

				case PlotType.Autocorrelation:
					plotHandler = new PlotHandlerAutocorrelationPlot();
					break;

				case PlotType.ScatterWithLine:
					plotHandler = new PlotHandlerTimeSeriesLine(plotProvider, timeSeriesPlotsModel, Context);
					break;

				default:
					throw new NotImplementedException();
			}
		}

		public void StartConsuming()
		{
			HTMLWriter.Write((plotProvider).StartEmbedData());
		}

		public void StopConsuming()
		{
			HTMLWriter.Write(plotProvider.StopEmbedData());
		}

		public void Process(RecordObject processed)
		{
			ProcessInvoked = true;

			CheckRecordLimit();

			// No Processor or PreProcessing step runs here, so values are used exactly as the
			// caller's reader produced them.
			var obj = processed.GetValues().ToArray();

			CheckForNullsOrInfinity(obj);

			// The category limit is checked on every record before the handler gets it.
			plotHandler.CheckCategoriesLimit(TimeSeriesPlotsModel);

			obj = processed.GetValues().ToArray();

			plotHandler.AssignProperties(obj, TimeSeriesPlotsModel, HTMLWriter);

			plotProvider.plotPropertiesBase.DataSetCount++;
		}

		public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
		{
			// Without any processed record, nothing is written and TempFilePath stays unchanged.
			if (ProcessInvoked)
			{
				plotHandler.EndOfInputCalculation(TimeSeriesPlotsModel, HTMLWriter);

				HTMLWriter.Write(plotProvider.StopEmbedData());

				plotHandler.SetDimensions(TimeSeriesPlotsModel, HTMLWriter);

				HTMLWriter.Write(plotProvider.SetRestofOptions());

				HTMLWriter.Write(plotProvider.SetClosingRenderCode());

				HTMLWriter.Close();

				TimeSeriesPlotsModel.TempFilePath = HTMLFileName;

			}

			base.EndOfInput(completedPrecedingActions, endOfInputComplete);
		}
	}
}
