/*
 * Static helpers that choose plot processors, plot handlers, tree data-set builders and handler
 * operations from a plot type or aggregate type, and that describe a dataflow document's plot
 * endpoint. GetPlotDetails takes the first visualization or metric action in the document. It gets
 * that action's image resource from PlotShape and its XML-serialized plot properties from
 * GetPropertiesString. GetRanges turns a min–max span into DateTime steps one unit finer than the
 * requested frequency, and TreeDataSetBuilderTime uses them as candidate axis positions.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer;
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.DataContracts;
using Selmerel.Visualization;
using Selmerel.Localization;

namespace Selmerel.DataTransfer
{
    public static class PlotHelper
    {
        /// <summary>
        /// Keyed by the exact runtime type of an action's item data, so a subclass of a listed type
        /// finds no entry and PlotShape falls back to the basic-plot image.
        /// </summary>
        private static readonly Dictionary<Type, string> PlotShapeType = new()
        {
            {
                typeof(DataflowItemDataDistributionPlots),
                Localizable.Images.DistributionPlot
            },
            {
                typeof(DataflowItemDataTimeSeriesPlots),
                Localizable.Images.TimeSeriesPlot
            },
            {
                typeof(DataflowItemDataBasicPlots),
                Localizable.Images.BasicPlot
            },
            {
                typeof(DataflowItemDataCard),
                Localizable.Images.ViewStats
            },
            {
                typeof(DataflowItemDataTable),
                Localizable.Images.Table
            }
        };

        public static IProcessor CreateBasicPlotProcessor(DataflowRuntimeContext context, DataflowItemDataBasicPlots itemData)
        {
            // Every plot type other than Line, Scatter included, yields a scatter processor, so
            // this switch never throws.
            return itemData.PlotProperties.plotType switch
            {
                PlotType.Scatter => new ScatterPlotProcessor(context, itemData),
                PlotType.Line => new LinePlotProcessor(context, itemData),
                _ => new ScatterPlotProcessor(context, itemData)
            };
        }

        public static PlotHandlerBase CreateDistributionPlotHandler(PlotPropertiesBase plotProperties, HTMLWriter writer)
        {
            // Histogram, NormalCurve and Probability share the histogram handler, and PolarBar
            // reuses the bar handler. Only the pie, nested-pie and bar handlers receive the
            // properties and writer, and any type not listed throws NotImplementedException.
            return plotProperties.plotType switch
            {
                PlotType.Histogram => new PlotHandlerHistogram(),
                PlotType.NormalCurve => new PlotHandlerHistogram(),
                PlotType.Probability => new PlotHandlerHistogram(),
                PlotType.Pie => new PlotHandlerPie(plotProperties,writer),
                PlotType.NestedPie => new PlotHandlerNestedPie(plotProperties,writer),
                PlotType.Bar => new PlotHandlerBar(plotProperties,writer),
                PlotType.Symmetry => new PlotHandlerSymmetry(),
                PlotType.PolarBar => new PlotHandlerBar(plotProperties,writer),
                PlotType.Radar => new PlotHandlerRadar(),
                _ => throw new NotImplementedException(),
            };
        }

        public static string PlotShape(FlowDocumentItemAction action)
        {
            // An action with no item data gets an empty shape, not the basic-plot fallback.
            if (action.ItemData == null)
            {
                return string.Empty;
            }
            // On a miss TryGetValue leaves value null, which the return below turns into the
            // basic-plot image.
            PlotShapeType.TryGetValue(action.ItemData.GetType(), out var value);

            return value ?? Selmerel.Localization.Localizable.Images.BasicPlot;
        }

        public static PlotEndpointDetails GetPlotDetails(RDataflowDocument document)
        {
            var plotActionName = GetPlotActionName(document);

            if (plotActionName == null)
            {
                return new PlotEndpointDetails();
            }

            return new PlotEndpointDetails()
            {
                PlotName = plotActionName.Name,
                Shape = PlotShape(plotActionName),
                PathToLocal = document.PlotPath,
                PlotProperties = GetPropertiesString(plotActionName),
            };
        }

        private static string GetPropertiesString(FlowDocumentItemAction plotAction)
        {
            // Item data that is not DataflowItemDataVisualization, or that has no plot properties,
            // yields an empty string.
            var itemData = plotAction.ItemData as DataflowItemDataVisualization;

            var properties = itemData?.PlotProperties;

            if (properties == null)
            {
                return string.Empty;
            }

            return XmlConverter.ClassObjectToXml(properties, typeof(PlotPropertiesBase));
        }

        private static FlowDocumentItemAction GetPlotActionName(RDataflowDocument document)
        {
            // The order of Actions decides which plot is used when there are several; the result
            // is null when no action is a visualization template or carries metric item data.
            return document.Actions.FirstOrDefault(x => x.TemplateType == FlowActionTemplateType.Visualization || x.ItemData is DataflowItemDataMetricBase);
        }

        public static TreeDataSetHandlerOperations GetTreeDataSetHandlerOperations(AggregateType aggregateType, PlotAggregator plotAggregator)
        {
            // Time aggregation counts rows the same way Frequency does, and each type not listed
            // here, such as Sum, Minimum or Maximum, uses the sum operations.
            return aggregateType switch
            {
                AggregateType.Frequency => new HandlerOperationsFrequency(plotAggregator),
                AggregateType.Mean => new HandlerOperationsMean(plotAggregator),
                AggregateType.Time => new HandlerOperationsFrequency(plotAggregator),
                _ => new HandlerOperationsSum(plotAggregator)
            };
        }

        public static TreeDataSetBuilderBase GetTreeDataSetBuilder(AggregateType aggregateType, HTMLWriter htmlWriter)
        {
            // Frequency uses the plain base builder, Time gets the date-binning builder, and
            // unlisted types throw.
            return aggregateType switch
            {
                AggregateType.Sum => new TreeDataSetBuilderSum(htmlWriter),
                AggregateType.Mean => new TreeDataSetBuilderMean(htmlWriter),
                AggregateType.Minimum => new TreeDataSetBuilderMinimum(htmlWriter),
                AggregateType.Maximum => new TreeDataSetBuilderMaximum(htmlWriter),
                AggregateType.Frequency => new TreeDataSetBuilderBase(htmlWriter),
                AggregateType.Time => new TreeDataSetBuilderTime(htmlWriter),
                _ => throw new NotImplementedException(),
            };
        }

        public static string GetPlotActionStartMap(this FlowDocumentItemAction action)
        {
            return action.ItemData is DataflowItemDataMetricBase
                ? $"{action.Name}.Output.HtmlText"
                : $"{action.Name}.Output.Graph.Model_Graph";
        }

        public static IEnumerable<DateTime> GetRanges(TimeFrequency frequency, DateTime max, DateTime min)
        {
            // Each local helper starts at min and adds entries while the value is at or below max,
            // so max is included only when it falls exactly on a step, and min later than max
            // gives an empty list.
            var ranges = new List<DateTime>();

            void GetMinuteRanges()
            {
                for (DateTime i = min; i <= max; i = i.AddSeconds(1))
                {
                    ranges.Add(i);
                }
            }

            void GetHourlyRanges()
            {
                for (DateTime i = min; i <= max; i = i.AddMinutes(1))
                {
                    ranges.Add(i);
                }
            }

            void GetDailyRanges()
            {
                for (DateTime i = min; i <= max; i = i.AddHours(1))
                {
                    ranges.Add(i);
                }
            }

            void GetMonthlyRanges()
            {
                for (DateTime i = min; i <= max; i = i.AddDays(1))
                {
                    ranges.Add(i);
                }
            }

            void GetYearlyRanges()
            {
                // AddMonths clamps to the month's length, so a start on the 31st becomes the 28th
                // or 29th at February and stays on that day afterwards.
                for (DateTime i = min; i <= max; i = i.AddMonths(1))
                {
                    ranges.Add(i);
                }
            }

            // Monthly and Yearly step by months, Weekly and Daily by days, Hourly by hours,
            // Minutes by minutes and Secondly by seconds. For example, Daily with min at 00:00 on
            // the 1st and max at 12:00 on the 3rd gives midnight on the 1st, 2nd and 3rd. A
            // frequency not listed leaves the list empty.
            switch (frequency)
            {
                case TimeFrequency.Monthly or TimeFrequency.Yearly:
                    GetYearlyRanges();
                    break;
                case TimeFrequency.Weekly or TimeFrequency.Daily:
                    GetMonthlyRanges();
                    break;
                case TimeFrequency.Hourly:
                    GetDailyRanges();
                    break;
                case TimeFrequency.Minutes:
                    GetHourlyRanges();
                    break;
                case TimeFrequency.Secondly:
                    GetMinuteRanges();
                    break;
            }

            return ranges;
        }
    }
}
