/*
 * Writes time-series plot data into an HTML plot page through a plot handler chosen by plot type.
 * Records are checked and passed to the handler one at a time, inside data blocks the caller opens
 * and closes with StartConsuming and StopConsuming. End of input finishes the page and stores its
 * file path on the model.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow;

internal class TimeSeriesPlotsProcessor : PlotProcessorBase
{
	private readonly DataflowItemDataTimeSeriesPlots TimeSeriesPlotsModel;

	public TimeSeriesPlotsProcessor(DataflowRuntimeContext context, DataflowItemDataTimeSeriesPlots timeSeriesPlotsModel, IMetaObject outputLayoutMeta)
		: base(context, timeSeriesPlotsModel, outputLayoutMeta)
	{
		TimeSeriesPlotsModel = timeSeriesPlotsModel;
		Context = context;
		// Only seasonal, decomposition, autocorrelation and time-series line plots are handled;
		// any other type throws during construction.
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
		case PlotType.TimeSeriesLine:
			plotHandler = new PlotHandlerTimeSeriesLine(plotProvider, timeSeriesPlotsModel, Context);
			break;
		default:
			throw new NotImplementedException();
		}
	}

	public void StartConsuming()
	{
		HTMLWriter.Write(plotProvider.StartEmbedData());
	}

	public void StopConsuming()
	{
		HTMLWriter.Write(plotProvider.StopEmbedData());
	}

	public void Process(RecordObject processed)
	{
		ProcessInvoked = true;
		CheckRecordLimit();
		CheckForNullsOrInfinity(processed.GetValues().ToArray());
		plotHandler.CheckCategoriesLimit(TimeSeriesPlotsModel);
		object[] array = processed.GetValues().ToArray();
		plotHandler.AssignProperties(array, TimeSeriesPlotsModel, HTMLWriter);
		plotProvider.plotPropertiesBase.DataSetCount++;
	}

	public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
	{
		// Finishing runs only if Process was called. It closes the open data block, then writes
		// dimensions, remaining options and render code in that order, closes the writer and
		// records its file. The base end of input runs in either case.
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
