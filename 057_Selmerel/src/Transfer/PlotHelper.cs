/*
 * Static helpers for plot actions. They choose processor and handler classes by plot type, and
 * tree dataset operations and builders by aggregate type. They map item data types to shape image
 * names and build endpoint details for the first visualization or metric action of an
 * RDataflowDocument. They also expand a date span into a list of points one unit finer than a
 * chosen time frequency.
 */
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using static System.DateTime;
using Selmerel.DataContracts;

namespace Selmerel.Transfer
{
	public static class PlotHelper
	{
		/// <summary>
		/// Line gets a LinePlotProcessor; Scatter and every other plot type fall through to
		/// ScatterPlotProcessor.
		/// </summary>
		public static IProcessor CreateBasicPlotProcessor(DataflowRuntimeContext context, DataflowItemDataBasicPlots itemData)
		{
			switch (itemData.PlotProperties.plotType)
			{
				case PlotType.Line:
					return new LinePlotProcessor(context, itemData);
				case PlotType.Scatter:
				default:
					return new ScatterPlotProcessor(context, itemData);
			}
		}

		/// <summary>
		/// StackBar gets the custom processor; every other type gets DistributionPlotsProcessor
		/// with the layout's meta.
		/// </summary>
		public static IProcessor CreateDistributionPlotProcessor(DataflowRuntimeContext context, DataflowItemDataDistributionPlots itemData)
		{
			return itemData.PlotProperties.plotType switch
			{
				PlotType.StackBar => new CustomStackBarPlotProcessor(context, itemData),
				_ => new DistributionPlotsProcessor(context, itemData, itemData.Layout.Meta)
			};
		}

		/// <summary>
		/// The three switches are checked in order, and any type none of them lists throws
		/// NotImplementedException. Only the Bar, StackedBar, Pie and NestedPie handlers receive
		/// the properties and writer.
		/// </summary>
		public static PlotHandlerBase CreateDistributionPlotHandler(PlotPropertiesBase plotProperties, HTMLWriter writer)
		{
			switch (plotProperties.plotType)
			{
				case PlotType.Histogram:
				case PlotType.FrequencyPolygon:
				case PlotType.Box:
					return new PlotHandlerHistogram();
			}

			switch (plotProperties.plotType)
			{
				case PlotType.StackedBar:
				case PlotType.Bar:
					return new PlotHandlerBar(plotProperties, writer);
			}
			
			switch (plotProperties.plotType)
			{
				case PlotType.Pie:
					return new PlotHandlerPie(plotProperties, writer);
				case PlotType.NestedPie:
					return new PlotHandlerNestedPie(plotProperties, writer);
				case PlotType.StackBar:
					return new CustomStackBarHandler();
				case PlotType.Symmetry:
					return new PlotHandlerSymmetry();
				case PlotType.Radar:
					return new PlotHandlerRadar();
				default:
					throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Keyed by exact runtime type, so a type derived from a listed one is not found here.
		/// </summary>
		private static readonly Dictionary<Type, string> PlotShapeType = new()
		{
			{
				typeof(DataflowItemDataDistributionPlots),
				Localizable.Images.Histogram
			},
			{
				typeof(DataflowItemDataTimeSeriesPlots),
				Localizable.Images.TimeSeriesPlot
			},
			{
				typeof(DataflowItemDataBasicPlots),
				Localizable.Images.Scatter
			},
			{
				typeof(DataflowItemDataPieCharts),
				Localizable.Images.Pie
			},
			{
				typeof(DataflowItemDataLineCharts),
				Localizable.Images.Line
			},
			{
				typeof(DataflowItemDataBarCharts),
				Localizable.Images.BarChart
			},
			{
				typeof(DataflowItemDataCard),
				Localizable.Images.ViewStats
			},
			{
				typeof(DataflowItemDataTable),
				Localizable.Images.Table
			},
		};

		/// <summary>
		/// Null item data gives an empty string, and any type missing from the table falls back to
		/// the Scatter image.
		/// </summary>
		public static string PlotShape(FlowDocumentItemAction action)
		{
			if (action.ItemData == null)
			{
				return string.Empty;
			}

			PlotShapeType.TryGetValue(action.ItemData.GetType(), out string shape);
			return shape ?? Localizable.Images.Scatter;
		}

		/// <summary>
		/// Without a plot action, a default PlotEndpointDetails is returned with none of its
		/// properties set.
		/// </summary>
		public static PlotEndpointDetails GetPlotDetails(RDataflowDocument document)
		{
			var plotAction = GetPlotActionName(document);

			if (plotAction == null)
			{
				return new PlotEndpointDetails();
			}

			return new PlotEndpointDetails
			{
				PlotName = plotAction.Name,
				Shape = PlotShape(plotAction),
				PathToLocal = document.PlotPath,
				PlotProperties = GetPropertiesString(plotAction)
			};
		}

		private static string GetPropertiesString(FlowDocumentItemAction plotAction)
		{
			// Item data that is not DataflowItemDataVisualization gives an empty string; otherwise
			// the properties are serialized to XML as PlotPropertiesBase.
			var plot = (plotAction.ItemData as DataflowItemDataVisualization)?.PlotProperties;

			if (plot == null)
			{
				return string.Empty;
			}

			var xml = XmlConverter.ClassObjectToXml(plot, typeof(PlotPropertiesBase));

			return xml;
		}

		private static FlowDocumentItemAction GetPlotActionName(RDataflowDocument document)
		{
			// Takes the first action that either uses the Visualization template type or holds
			// metric item data.
			var action = document.Actions.FirstOrDefault(x => x.TemplateType == FlowActionTemplateType.Visualization || x.ItemData is DataflowItemDataMetricBase);

			return action;
		}

		/// <summary>
		/// Time reuses the frequency operations, while Sum, Minimum, Maximum and any other value
		/// get the sum operations.
		/// </summary>
		public static TreeDataSetHandlerOperations GetTreeDataSetHandlerOperations(AggregateType aggregateType, PlotAggregator plotAggregator) => aggregateType switch
		{
			AggregateType.Frequency => new HandlerOperationsFrequency(plotAggregator),
			AggregateType.Mean => new HandlerOperationsMean(plotAggregator),
			AggregateType.Time => new HandlerOperationsFrequency(plotAggregator),
			_ => new HandlerOperationsSum(plotAggregator)
		};

		/// <summary>
		/// Unlike the operations factory above, any aggregate type not listed here throws.
		/// </summary>
		public static TreeDataSetBuilderBase GetTreeDataSetBuilder(AggregateType aggregateType, HTMLWriter htmlWriter) => aggregateType switch
		{
			AggregateType.Frequency => new TreeDataSetBuilderBase(htmlWriter),
			AggregateType.Sum => new TreeDataSetBuilderSum(htmlWriter),
			AggregateType.Mean => new TreeDataSetBuilderMean(htmlWriter),
			AggregateType.Minimum => new TreeDataSetBuilderMinimum(htmlWriter),
			AggregateType.Maximum => new TreeDataSetBuilderMaximum(htmlWriter),
			AggregateType.Time => new TreeDataSetBuilderTime(htmlWriter),
			_ => throw new NotImplementedException(),
		};

		public static string GetPlotActionStartMap(this FlowDocumentItemAction action)
	        {
		        // Metric actions expose HtmlText under their Output; all other actions expose
		        // Graph.Model_Graph under it.
		        return action.ItemData is DataflowItemDataMetricBase
			        ? $"{action.Name}.{CoreConstants.Output}.HtmlText"
			        : $"{action.Name}.{CoreConstants.Output}.Graph.Model_Graph"
				        ;
	        }
		
		

		/// <summary>
		/// Each frequency steps one unit finer than its name: yearly and quarterly by month,
		/// monthly and weekly by day, daily by hour, hourly by minute, minutes by second. Points
		/// start at min and include max when a step lands on it. If min is later than max, or the
		/// frequency is not listed, the list is empty. For example, Daily from 00:00 to 03:00 gives
		/// 00:00, 01:00, 02:00 and 03:00.
		/// </summary>
		public static IEnumerable<DateTime> GetRanges(TimeFrequency frequency, DateTime max, DateTime min)
		{
			List<DateTime> ranges = new List<DateTime>();
			switch (frequency)
			{
				case TimeFrequency.Yearly:
				case TimeFrequency.Quarterly:
					GetYearlyRanges();
					break;
				case TimeFrequency.Monthly:
				case TimeFrequency.Weekly:
					GetMonthlyRanges();
					break;
				case TimeFrequency.Daily:
					GetDailyRanges();
					break;
				case TimeFrequency.Hourly:
					GetHourlyRanges();
					break;
				case TimeFrequency.Minutes:
					GetMinuteRanges();
					break;
			}

			// The local functions fill the captured list before this return, since each one is
			// called inside the switch above.
			return ranges;

			void GetMinuteRanges()
			{
				// The list grows with the span: one day stepped by seconds is 24 × 3600 + 1 =
				// 86,401 entries.
				for (var current = min; current <= max; current = current.AddSeconds(1))
				{
					ranges.Add(current);
				}
			}

			void GetHourlyRanges()
			{
				for (var current = min; current <= max; current = current.AddMinutes(1))
				{
					ranges.Add(current);
				}
			}

			void GetDailyRanges()
			{
				for (var current = min; current <= max; current = current.AddHours(1))
				{
					ranges.Add(current);
				}
			}

			void GetMonthlyRanges()
			{
				for (var current = min; current <= max; current = current.AddDays(1))
				{
					ranges.Add(current);
				}
			}

			void GetYearlyRanges()
			{
				// AddMonths clamps to the last day of a month, so in a non-leap year Jan 31 steps
				// to Feb 28 and then to Mar 28.
				for (var current = min; current <= max; current = current.AddMonths(1))
				{
					ranges.Add(current);
				}
			}
		}
	}
}
