/*
 * Feeds records to a seasonal aggregator chosen by the time series frequency. At end of input it
 * hands the aggregator's x ticks to the properties and lets the aggregator release its results.
 * The aggregator is created on the first record that arrives after a frequency is known, and the
 * most recent record seen while the frequency was None is replayed just before it.
 */
using static Selmerel.Localization.Localizable;
using Selmerel.Core;
using System;
using Selmerel.Visualization;

namespace Selmerel.Transfer;

class PlotHandlerSeasonalPlot : PlotHandlerBase
{
	private bool Initialized = false;
	private object[] PendingRecord = null;
	private SeasonalAggregate SeasonalAggregator = null;

	public PlotHandlerSeasonalPlot()
	{
	}

	public PlotHandlerSeasonalPlot(EChartsPlotProvider plotProvider) : base(plotProvider)
	{
	}
	
	public override void AssignProperties(object[] obj, DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter writer)
	{
		var plotProperties = visualizationModel.PlotProperties as SeasonalPlotProperties;
		var TSSource = visualizationModel as INeedsTimeSeriesVariable;


		int dataindex = plotProperties.DataIndex;

		if (TSSource.TimeFrequencyType == TimeFrequency.None)
		{
			// Only the latest record is kept, because each call made with no frequency yet
			// overwrites the pending one.
			PendingRecord = obj;
			return;
		}

		if (TSSource.TimeFrequencyType == TimeFrequency.Yearly)
		{
			throw new Exception(Messages.TimeSeriesForecastingNoSeasonalityOnYearlyFrequency.Text);
		}

		// The comparison uses the enum order of TimeFrequency, so the Y axis frequency must come
		// strictly after the data frequency in that order.
		if (plotProperties.YAxisFrequency <= TSSource.TimeFrequencyType)
		{
			throw new Exception(string.Format(Messages.TimeSeriesPlotsInvalidYAxisTimeFrequency.Text, TSSource.TimeFrequencyType, plotProperties.YAxisFrequency));
		}

		if (!Initialized)
		{
			SeasonalAggregator = GetAggregator(TSSource.TimeFrequencyType);
			SeasonalAggregator.Initialize(TSSource.TimeFrequencyType, writer,plotProperties.YAxisFrequency);
			Initialized = true;
		}

		// The held record is replayed before the current one so that the aggregator receives
		// records in arrival order.
		if (PendingRecord != null)
		{
			SeasonalAggregator.Execute(PendingRecord, plotProperties, TSSource.Tindex, dataindex);
			PendingRecord = null;
		}

		SeasonalAggregator.Execute(obj, plotProperties, TSSource.Tindex, dataindex);
	}

	private SeasonalAggregate GetAggregator(TimeFrequency timeFrequencyType)
	{
		SeasonalAggregate Aggregator = timeFrequencyType switch
			{
				TimeFrequency.Quarterly => new QuarterlyAggregate(plotProvider),
				TimeFrequency.Monthly => new MonthlyAggregate(plotProvider),
				TimeFrequency.Weekly => new WeeklyAggregate(plotProvider),
				TimeFrequency.Daily => new DailyAggregate(plotProvider),
				TimeFrequency.Hourly => new HourlyAggregate(plotProvider),
				_ => throw new NotImplementedException()
			};
		return Aggregator;
	}

	public override void EndOfInputCalculation(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter htmlWriter)
	{
		var plotProperties = visualizationModel.PlotProperties as SeasonalPlotProperties;
		plotProperties.Xticks = SeasonalAggregator.GetXticks();
		SeasonalAggregator.Release(plotProperties);
	}
}
