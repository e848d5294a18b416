/*
 * Prepares arguments for TimeSeriesPlots.R. CreateArguments reads the time settings and, depending
 * on the plot type, either the decomposition or the autocorrelation properties, then the base
 * copies the script. ToString picks the matching output paths from OutputFilePaths by fixed keys.
 * That dictionary must therefore be filled before FilesToCheck or ToString is used.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Visualization;
using PlotType = Selmerel.Visualization.PlotType;

namespace Selmerel.Transfer.Dataflow;

public class TimeSeriesPlotsRArguments : RArgumentsBase
{
    public AutocorrelationType AutocorrelationType;
    public int DataIndex;
    public DecompositionType DecompositionType;

    /// <summary>
    /// Kept so the per-type helpers can cast PlotProperties after the switch in CreateArguments.
    /// </summary>
    public DataflowItemDataTimeSeriesPlots ItemData;
    public int MaximumLagsACF;
    public bool MeanCenteredACF;
    public Dictionary<string, string> OutputFilePaths;
    public PlotType PlotType;
    public int TimeFrequency;
    public int Tindex;

    /// <summary>
    /// Returns every path in the dictionary, whatever the plot type.
    /// </summary>
    public override string[] FilesToCheck => OutputFilePaths.Values.ToArray();

    public override void CreateArguments(
        DataflowItemDataMultiGroupTransformation itemdata)
    {
        ItemData = (DataflowItemDataTimeSeriesPlots)itemdata;
        Tindex = ItemData.Tindex;
        TimeFrequency = GetTimeFrequency(ItemData.TimeFrequencyType, ItemData.Name);
        PlotType = ItemData.PlotProperties.plotType;

        // Other plot types read no extra properties and leave DataIndex and the type-specific
        // fields at their current values.
        switch (PlotType)
        {
            case PlotType.Decomposition:
                CreateDecompositionPlotArguments();
                break;
            case PlotType.Autocorrelation:
                CreateAutocorrelationPlotArguments();
                break;
        }

        RScriptResourceName = "TimeSeriesPlots.R";
        base.CreateArguments(itemdata);
    }

    private void CreateDecompositionPlotArguments()
    {
        // Throws InvalidCastException if plotType says Decomposition but the properties object is
        // of another class.
        var props = (DecompositionPlotProperties)ItemData.PlotProperties;
        DataIndex = props.DataIndex;
        DecompositionType = props.DecompositionType;
    }

    private void CreateAutocorrelationPlotArguments()
    {
        var props = (AutocorrelationPlotProperties)ItemData.PlotProperties;
        DataIndex = props.DataIndex;
        AutocorrelationType = props.AutocorrelationType;
        MaximumLagsACF = props.MaximumLags;
        MeanCenteredACF = props.IsCenteredAroundMean;
    }

    public override string ToString()
    {
        var plotArgs = string.Empty;

        // For any other plot type plotArgs stays empty, so the output ends with the Tindex pair
        // and its trailing comma.
        switch (PlotType)
        {
            case PlotType.Decomposition:
                plotArgs = GetDecompositionPlotArguments();
                break;
            case PlotType.Autocorrelation:
                plotArgs = GetAutocorrelationPlotArguments();
                break;
        }

        return $"{RScriptPath}" + " \"" +
            $"'SourceFilePath'= {SourceFilePath}," +
            $"'PlotType'= {PlotType}," +
            $"'TimeFrequency'= {TimeFrequency}," +
            $"'Tindex'= {Tindex}," +
            $"{plotArgs}" +
            "\"";
    }

    /// <summary>
    /// Needs all four decomposition keys in OutputFilePaths; a missing key throws
    /// KeyNotFoundException.
    /// </summary>
    private string GetDecompositionPlotArguments()
    {
        return $"'OutputFilePathDecompositionPlotObserved'= {OutputFilePaths["OutputFilePathDecompositionPlotObserved"]}," +
                $"'OutputFilePathDecompositionPlotTrend'= {OutputFilePaths["OutputFilePathDecompositionPlotTrend"]}," +
                $"'OutputFilePathDecompositionPlotSeasonality'= {OutputFilePaths["OutputFilePathDecompositionPlotSeasonality"]}," +
                $"'OutputFilePathDecompositionPlotNoise'= {OutputFilePaths["OutputFilePathDecompositionPlotNoise"]}," +
                $"'DataIndex'= {DataIndex}," +
                $"'DecompositionType'= {DecompositionType}";
    }

    /// <summary>
    /// Needs the OutputFilePathACF key in OutputFilePaths; without it, KeyNotFoundException is
    /// thrown.
    /// </summary>
    private string GetAutocorrelationPlotArguments()
    {
        return $"'OutputFilePathACF'= {OutputFilePaths["OutputFilePathACF"]}," +
               $"'DataIndex'= {DataIndex}," +
               $"'ACFType'= {AutocorrelationType}," +
               $"'MaximumLagsACF'= {MaximumLagsACF}," +
               $"'MeanCenteredACF'= {MeanCenteredACF}";
    }

    /// <summary>
    /// Returns all output paths for Decomposition and null for every other plot type.
    /// </summary>
    private string[] GetFiles()
    {
        switch (PlotType)
        {
            case PlotType.Decomposition:
                return OutputFilePaths.Values.ToArray();
            default:
                return null;
        }
    }
}
