/*
 * Wraps one of two ECharts code generators behind a single set of string-returning calls, choosing
 * a concrete generator from the plot type. The two constructors without num fill plotRenderer,
 * while the constructor that takes num fills plotRendererDataPrep and leaves plotRenderer null.
 * Many calls test plotRenderer for null and forward to whichever generator exists. Others go
 * straight to one generator, so a caller must use the methods that match how the provider was
 * built. Each method returns a text fragment, and the caller joins the fragments in the order it
 * makes the calls.
 */
using System.Collections.Generic;

namespace Selmerel.Visualization;

public class EChartsPlotProvider : PlotProviderBase
{
    /// <summary>
    /// Set by the first two constructors and left null on a provider built for data preparation.
    /// That null is what the dispatching methods test.
    /// </summary>
    public EchartsPlotRenderer plotRenderer;
    /// <summary>
    /// Set only by the constructor that takes num; the other constructors leave it null, so methods
    /// that call it directly need that constructor.
    /// </summary>
    public EchartsPlotRendererDataPrep plotRendererDataPrep;

    public EChartsPlotProvider(PlotType plotType, bool isApiFlow = false) : base(plotType)
    {
        plotRenderer = CreateRenderer(plotType, isApiFlow);
    }

    public EChartsPlotProvider(PlotPropertiesBase plotProperties, bool isApiFlow = false) : base(plotProperties)
    {
        plotRenderer = CreateRenderer(plotProperties.plotType, isApiFlow);
    }

    /// <summary>
    /// Builds a data-preparation provider: num is stored on the generator, its DataPrep flag is
    /// set, and plotRenderer stays null.
    /// </summary>
    public EChartsPlotProvider(PlotPropertiesBase plotProperties, string num) : base(plotProperties)
    {
        plotRendererDataPrep = CreateRendererDataPrep(plotProperties.plotType);
        plotRendererDataPrep.num = num;
        plotRendererDataPrep.DataPrep = true;
    }

    /// <summary>
    /// Maps each supported plot type to a new renderer, and any other type throws
    /// NotImplementedException. isApiFlow only matters for Pie, where it selects the API reporting
    /// variant.
    /// </summary>
    private EchartsPlotRenderer CreateRenderer(PlotType plotType, bool isApiFlow)
    {
        switch (plotType)
        {
            case PlotType.ScatterWithLine:
                return new EchartsScatterWithLineRenderer();
            case PlotType.Line:
                return new EchartsLineRenderer();
            case PlotType.Scatter:
                return new EchartsScatterRenderer();
            case PlotType.Histogram:
                return new EchartsHistogramRenderer();
            case PlotType.HistogramPreAnalytics:
                return new EchartsHistogramPreAnalyticsRenderer();
            case PlotType.FrequencyPolygon:
                return new EchartsFrequencyPolygonRenderer();
            case PlotType.Bar:
                return new EchartsBarRenderer();
            // StackedBar and StackBar map to different classes, and StackedBarDataPrep shares
            // EchartsStackedBarRenderer with StackBar.
            case PlotType.StackedBar:
                return new EchartsCustomStackBarRenderer();
            case PlotType.StackBar:
                return new EchartsStackedBarRenderer();
            case PlotType.Pie:
                return isApiFlow ? new EchartsPieRendererApiReporting() : new EchartsPieRenderer();
            case PlotType.NestedPie:
                return new EchartsNestedPieRenderer();
            case PlotType.Symmetry:
                return new EchartsSymmetryRenderer();
            case PlotType.Spike:
                return new EchartsSpikeRenderer();
            case PlotType.Radar:
                return new EchartsRadarRenderer();
            case PlotType.Tree:
                return new EchartsTreeRenderer();
            case PlotType.Seasonal:
                return new EchartsSeasonalPlotRenderer();
            case PlotType.Decomposition:
                return new EchartsDecompositionPlotRenderer();
            case PlotType.Autocorrelation:
                return new EchartsAutocorrelationPlotRenderer();
            case PlotType.TimeSeriesLine:
                return new EchartsTimeSeriesLineRenderer();
            case PlotType.HeatMap:
                return new EchartsHeatMapRenderer();
            case PlotType.HeatMapWithSlider:
                return new EchartsHeatMapRendererWithSlider();
            case PlotType.ImageFile:
                return new EchartsImageFileRenderer();
            case PlotType.ImageFileDecisionTree:
                return new EchartsImageFileDecisionTreeRenderer();
            case PlotType.StackedBarDataPrep:
                return new EchartsStackedBarRenderer();
            case PlotType.Box:
                return new EchartsBoxRenderer();
            default:
                throw new System.NotImplementedException();
        }
    }

    /// <summary>
    /// Uses the same mapping pattern for the data-preparation path, accepting only Histogram, Bar,
    /// Pie, StackedBarDataPrep, HeatMap, Box and Scatter; anything else throws
    /// NotImplementedException.
    /// </summary>
    private EchartsPlotRendererDataPrep CreateRendererDataPrep(PlotType plotType)
    {
        switch (plotType)
        {
            case PlotType.Histogram:
                return new EchartsHistogramRendererDataPrep();
            case PlotType.Bar:
                return new EchartsBarRendererDataPrep();
            case PlotType.Pie:
                return new EchartsPieRendererDataPrep();
            case PlotType.StackedBarDataPrep:
                return new EchartsStackedBarRendererDataPrep();
            case PlotType.HeatMap:
                return new EchartsHeatMapRendererDataPrep();
            case PlotType.Box:
                return new EchartsBoxRendererDataPrep();
            case PlotType.Scatter:
                return new EchartsScatterRendererDataPrep();
            default:
                throw new System.NotImplementedException();
        }
    }

    /// <summary>
    /// global and columns are read only on the data-prep path and plotProperties only on the
    /// renderer path, so the arguments that matter depend on how the provider was built.
    /// </summary>
    public string GetInitialRendererCode(PlotPropertiesBase plotProperties = null, bool global = false,
        int columns = 0)
    {
        if (plotRenderer == null)
            return plotRendererDataPrep.GetInitialRenderCode(global, columns);
        return plotRenderer.GetInitialRenderCode(plotProperties);
    }

    /// <summary>
    /// Stores the light-mode flag on the data-prep generator before asking it for the script start,
    /// so that call sees the flag. The flag stays set for later calls on the same generator.
    /// Requires the constructor that takes num.
    /// </summary>
    public string GetIDScriptStartCode(PlotPropertiesBase plotProperties = null, int columns = 0,
        bool isLightMode = false)
    {
        plotRendererDataPrep.IsLightMode = isLightMode;
        return plotRendererDataPrep.GetIDScriptStartCode(plotProperties, columns);
    }

    /// <summary>
    /// Dispatches on which generator was built. In the pie renderer, StartEmbedData and
    /// StopEmbedData open and close the dataSet array literal that the records go into.
    /// </summary>
    public string StartEmbedData()
    {
        if (plotRenderer == null)
            return plotRendererDataPrep.StartEmbedData();
        return plotRenderer.StartEmbedData();
    }

    /// <summary>
    /// Passes the two columns together with the inherited plotPropertiesBase, on the data-prep path
    /// only.
    /// </summary>
    public string WriteData(string[] Column1, List<double> Column2)
    {
        return plotRendererDataPrep.WriteData(Column1, Column2, plotPropertiesBase);
    }

    /// <summary>
    /// Formats one record through whichever generator exists; both generators receive the inherited
    /// plotPropertiesBase.
    /// </summary>
    public string GetSingleDataRecord(object[] obj)
    {
        if (plotRenderer == null)
            return plotRendererDataPrep.GetSingleDataRecord(obj, plotPropertiesBase);
        return plotRenderer.GetSingleDataRecord(obj, plotPropertiesBase);
    }

    public string WriteNumericFieldsScatter(string[] columns, List<int> numericColumnIndexes, int index)
    {
        return plotRendererDataPrep.WriteNumericFieldsScatter(columns, numericColumnIndexes, index);
    }

    public string StopEmbedData()
    {
        if (plotRenderer == null)
            return plotRendererDataPrep.StopEmbedData();
        return plotRenderer.StopEmbedData();
    }

    /// <summary>
    /// AddZoomButtons, AddImage and AddFunctions call plotRenderer directly, so they need a
    /// provider built by one of the first two constructors.
    /// </summary>
    public string AddZoomButtons()
    {
        return plotRenderer.AddZoomButtons();
    }

    public string AddImage(string ImageFilePath)
    {
        return plotRenderer.AddImage(ImageFilePath);
    }

    public string AddFunctions()
    {
        return plotRenderer.AddFunctions();
    }

    /// <summary>
    /// Dispatches like StartEmbedData, and both generators receive the inherited
    /// plotPropertiesBase.
    /// </summary>
    public string SetRestofOptions()
    {
        if (plotRenderer == null)
            return plotRendererDataPrep.SetRestofOptions(plotPropertiesBase);
        return plotRenderer.SetRestofOptions(plotPropertiesBase);
    }

    public string SetClosingRenderCode()
    {
        if (plotRenderer == null)
            return plotRendererDataPrep.SetClosingRenderCode(plotPropertiesBase);
        return plotRenderer.SetClosingRenderCode(plotPropertiesBase);
    }

    /// <summary>
    /// Unlike SetClosingRenderCode just above, which dispatches, SetClosingBodyHtmlCode and
    /// AddDarkModeToggleFunction go straight to the data-prep generator.
    /// </summary>
    public string SetClosingBodyHtmlCode()
    {
        return plotRendererDataPrep.SetClosingBodyHtmlCode(plotPropertiesBase);
    }

    public string AddDarkModeToggleFunction()
    {
        return plotRendererDataPrep.AddDarkModeToggleFunction(plotPropertiesBase);
    }

    /// <summary>
    /// false asks for the hide script and true for the show script; this works on the renderer path
    /// only.
    /// </summary>
    public string SetLoading(bool show)
    {
        if (!show)
            return plotRenderer.HideLoading();
        return plotRenderer.ShowLoading();
    }

    /// <summary>
    /// AddTooltip, AddLegend and the data-zoom, grid, series, heat-map and axis-label calls below
    /// forward only to the data-prep generator, so they need the constructor that takes num.
    /// </summary>
    public string AddTooltip()
    {
        return plotRendererDataPrep.AddTooltip();
    }

    public string AddToolboxOptions()
    {
        return null;
    }

    public string AddLegend()
    {
        return plotRendererDataPrep.AddLegend();
    }

    public string AddDataZoomStackedBar(int columns)
    {
        return plotRendererDataPrep.AddDataZoomStackedBar(columns);
    }

    public string AddGridAxis(string[] columns)
    {
        return plotRendererDataPrep.AddGridAxis(columns);
    }

    public string StartSeries()
    {
        return plotRendererDataPrep.StartSeries();
    }

    /// <summary>
    /// final is passed through unchanged, together with the inherited plotPropertiesBase.
    /// </summary>
    public string AddSeries(string category, int[] values, bool final = false)
    {
        return plotRendererDataPrep.AddSeries(category, values, plotPropertiesBase, final);
    }

    public string AddHeatMapData(double[,] Correlation, int column)
    {
        return plotRendererDataPrep.AddHeatMapData(Correlation, column);
    }

    public string EndSeries()
    {
        return plotRendererDataPrep.EndSeries();
    }

    /// <summary>
    /// SetXValues and SetYValues are the only axis calls that dispatch on plotRenderer;
    /// SetXAxisLabels and SetYAxisLabels go straight to the data-prep generator.
    /// </summary>
    public string SetXValues(string[] arr)
    {
        if (plotRenderer == null)
            return plotRendererDataPrep.SetXValues(arr);
        return plotRenderer.SetXValues(arr);
    }

    public string SetYValues(string[] arr)
    {
        if (plotRenderer == null)
            return plotRendererDataPrep.SetYValues(arr);
        return plotRenderer.SetYValues(arr);
    }

    public string SetXAxisLabels(string[] columns, List<int> columnNo)
    {
        return plotRendererDataPrep.SetXAxisLabels(columns, columnNo);
    }

    public string SetYAxisLabels()
    {
        return plotRendererDataPrep.SetYAxisLabels();
    }
}
