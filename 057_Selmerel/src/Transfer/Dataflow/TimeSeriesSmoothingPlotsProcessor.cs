/*
 * Draws a time-series smoothing result as a line plot with two series, fitted and actual, over
 * time periods. Each record goes through the base processing and preprocessing and is written only
 * once released. Its first value is written as a quoted x label before the line handler takes the
 * rest. At end of input the page is finished, and any parent processor given at construction
 * receives the HTML text and outbound meta.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow;

internal class TimeSeriesSmoothingPlotsProcessor : PlotProcessorBase
{
	private readonly DataflowItemDataTimeSeriesSmoothing TimeSeriesSmoothingView;

	public string CurrentField;

	public LineProperties LineProperties;

	private readonly ISupportsMultiGraphs ParentProcessor;

	public TimeSeriesSmoothingPlotsProcessor(DataflowRuntimeContext context, DataflowItemDataTimeSeriesSmoothing timeSeriesSmoothingModel, string field, IMetaObject outputLayoutMeta, ISupportsMultiGraphs parentProcessor = null)
		: base(context, timeSeriesSmoothingModel, outputLayoutMeta)
	{
		ParentProcessor = parentProcessor;
		TimeSeriesSmoothingView = timeSeriesSmoothingModel;
		Context = context;
		plotHandler = new PlotHandlerLine();
		LineProperties = (LineProperties)timeSeriesSmoothingModel.PlotProperties;
		// The x axis is the first column, which Process writes as a quoted label.
		LineProperties.XAxisIndex = 0;
		LineProperties.CategoriesData = new List<string>(2)
		{
			Localizable.Strings.Fitted,
			Localizable.Strings.Actual
		};
		LineProperties.Title = "Time Series Smoothing";
		LineProperties.XAxisLabel = "Time Period";
		LineProperties.YAxisLabel = field;
	}

	public void Process(RecordObject task)
	{
		ProcessInvoked = true;
		CheckRecordLimit();
		RecordObject obj = Processor.Process(task);
		CheckForNullsOrInfinity(obj.GetValues().ToArray());
		obj = PreProcessing(obj, out var release);
		// A record held back by preprocessing is skipped here, after the record-limit and value
		// checks have already run.
		if (!release)
		{
			return;
		}
		plotHandler.CheckCategoriesLimit(TimeSeriesSmoothingView);
		object[] array = obj.GetValues().ToArray();
		HTMLWriter.Write(plotProvider.GetSingleDataRecord(new object[] { "\"" + array[0].ToString().UnEscapeString() + "\"" }));
		plotHandler.AssignProperties(array, TimeSeriesSmoothingView, HTMLWriter);
		plotProvider.plotPropertiesBase.DataSetCount++;
	}

	public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
	{
		if (ProcessInvoked)
		{
			plotHandler.EndOfInputCalculation(TimeSeriesSmoothingView, HTMLWriter);
			HTMLWriter.Write(plotProvider.SetRestofOptions());
			HTMLWriter.Write(plotProvider.SetClosingRenderCode());
			HTMLWriter.Close();
			TimeSeriesSmoothingView.TempFilePath = HTMLFileName;
		}
		base.EndOfInput(completedPrecedingActions, endOfInputComplete);
	}

	protected override void AssignOutput()
	{
		ISupportsMultiGraphs parentProcessor = ParentProcessor;
		// Without a parent processor, no output is assigned.
		if (parentProcessor != null)
		{
			parentProcessor.OutboundMeta = TimeSeriesSmoothingView.OutboundMeta;
			parentProcessor.Graphs?.Add(HTMLText.ToString());
		}
	}
}
