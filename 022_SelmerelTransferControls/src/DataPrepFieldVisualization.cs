/*
 * Builds one HTML page that profiles a single table column and hands the page's path to the docked
 * data-prep visualization window. VisualizeData runs the steps in order. It opens the page and
 * writes a histogram for numeric types or a bar chart for string, date, time and guid types. It
 * then writes a pie chart of healthy, missing and invalid row counts, adds a profile table and
 * closes the page. Each chart step replaces DistributionPlotsModel.PlotProperties, PlotHandler and
 * PlotProvider, so the later write calls use whichever set is current. Cell text gathered during
 * the histogram step stays in two lists that the profile, box and scatter steps read afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;
using DataType = Selmerel.Core.DataType;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls;

public class DataPrepFieldVisualization : DataPrepVisualizationBase
{
    /// <summary>
    /// Text of every cell in the column, empty values included, in row order; fed to the profile
    /// table and to the scatter data.
    /// </summary>
    private List<string> ValuesWithNull { get; } = new List<string>();
    /// <summary>
    /// Non-empty cell texts other than the literal "NaN"; the numeric histogram and the box plot
    /// read this list.
    /// </summary>
    private List<string> ValuesWithoutNan { get;  } = new List<string>();
    private string Column { get; }
    private DataType DataType { get; }
    /// <summary>
    /// Position of the column in each row's ItemArray and in the control's per-column healthy,
    /// missing and invalid count arrays.
    /// </summary>
    private int Index { get; }
    private FieldProfileTable ProfileTable { get; set; }

    /// <summary>
    /// Looked up from the IDE on every access rather than cached.
    /// </summary>
    private ISupportDataVisualization VisualizationControl =>
        (ISupportDataVisualization)IdeManager.Instance.GetDockableWindowInnerControl("DataPrepVisualization");
    private DataflowItemDataDistributionPlots DistributionPlotsModel { get; set; }
    private HTMLWriter HtmlWriter { get; set; }
    /// <summary>
    /// Null until a chart initializer runs, and it stays null on the histogram path for Boolean,
    /// Binary, ByteArray and Any columns.
    /// </summary>
    private PlotHandlerBase? PlotHandler { get; set; }
    private EChartsPlotProvider PlotProvider { get; set; }

    public DataPrepFieldVisualization(VisualizationOptions options)
    {
        Index = options.Index;
        Column = options.Name;
        DataType = options.DataType;
        // Creates the temp HTML path, its writer and the plot model, which every chart written
        // later shares.
        InitializeMembers();
    }

    public override void VisualizeData(object[] c1)
    {
        // Must run first: it opens the HTML writer and fills the value lists that the profile
        // table below reads.
        VisualizeDataHistogram(c1);
        // Read before VisualizeDataPie replaces PlotProperties, so the reported type is the
        // histogram or bar one.
        VisualizationControl.PlotType = DistributionPlotsModel.PlotProperties.plotType.ToString();

        VisualizeDataPie();

        // The profile is built from all cell texts, empty ones included, plus the control's
        // invalid and missing counts for this column.
        ProfileTable =
            FieldProfileCreationFactory.Create(DataType, ValuesWithNull.ToArray(), VisualizationControl.invalidCount[Index], VisualizationControl.missingCount[Index]);
        AddProfileTableCode();
        EndHTMLCode();
        // Set only after EndHTMLCode has closed the writer, so the window loads a finished file.
        DistributionPlotsModel.TempFilePath = HtmlFilePath;
        VisualizationControl.ShowDataLabels = false;

        VisualizationControl.PerformSetHTMLFilePath(DistributionPlotsModel.TempFilePath);
    }


    private void InitializeMembers()
    {
        HtmlFilePath = TempFileManager.GetTempFileName("Temp", "html", null);
        HtmlWriter = new HTMLWriter(HtmlFilePath, new System.Text.StringBuilder());
       DistributionPlotsModel = new DataflowItemDataDistributionPlots();

    }

    public void InitializeMembersHistogram(DataType dataType)
    {
        // These settings go onto the properties object already in the model; the numeric and
        // text-like branches below replace that object, so the settings survive only for other
        // types.
        DistributionPlotsModel.PlotProperties.AggregateType = AggregateType.Frequency;
        DistributionPlotsModel.PlotProperties.DataPrep = true;
        if (dataType is DataType.Decimal or DataType.Real or DataType.Integer)
        {
            PlotHandler = new PlotHandlerHistogramDataPrep();

            DistributionPlotsModel.PlotProperties = new HistogramProperties()
            {
                DataPrep = true,
            };
        }
        else if (dataType is DataType.String or DataType.Date or DataType.Time or DataType.Guid)
        {
            DistributionPlotsModel.PlotProperties = new BarProperties()
            {
                DataPrep = true,
            };
            PlotHandler = new PlotHandlerBarDataPrep(DistributionPlotsModel.PlotProperties,HtmlWriter);
        }

        // The id strings "1" to "4" differ per chart kind: histogram or bar, pie, box and scatter.
        PlotProvider = new EChartsPlotProvider(DistributionPlotsModel.PlotProperties, "1");
    }

    public void InitializeMembersPie()
    {
        DistributionPlotsModel.PlotProperties = new PieProperties()
        {
            AggregateType = AggregateType.Frequency
        };

        PlotHandler = new PlotHandlerPieDataPrep(DistributionPlotsModel.PlotProperties,HtmlWriter);

        PlotProvider = new EChartsPlotProvider(DistributionPlotsModel.PlotProperties, "2");
    }

    public void InitializeMembersBox()
    {
        PlotHandler = new PlotHandlerBox();

        DistributionPlotsModel.PlotProperties = new BoxProperties();

        ((BoxProperties)DistributionPlotsModel.PlotProperties).BoxForSingleField = true;
        DistributionPlotsModel.PlotProperties.Title = "Outliers Detection";
        PlotProvider = new EChartsPlotProvider(DistributionPlotsModel.PlotProperties, "3");
    }
    public void InitializeMembersScatter()
    {
        PlotHandler = new PlotHandlerScatter();

        DistributionPlotsModel.PlotProperties = new ScatterProperties();

        PlotProvider = new EChartsPlotProvider(DistributionPlotsModel.PlotProperties, "4");
    }


    public void VisualizeDataHistogram(object[] c1)
    {
        InitializeMembersHistogram(DataType);
        InitializeHTML();

        // Boolean, Binary, ByteArray and Any columns get no chart script, only the renderer code
        // from InitializeHTML, but their values are still collected.
        if (!IsDataAbnormal())
            InitializeBarOrHistogramCode();
        AddValuesInLists(c1);
        string[] c2;
        if (DataType is DataType.Decimal or DataType.Real or DataType.Integer)
            c2 = ValuesWithoutNan.ToArray();
        else
            c2 = ValuesWithNull.ToArray();
        if (!IsDataAbnormal())
            EndOfBarOrHistogramCode(c2);
    }

    public void VisualizeDataPie()
    {
        InitializeMembersPie();
        InitializePieChartCode();

        var dataSummary = new List<string>();

        // Each category is pushed once per row, so 3 healthy, 1 missing and 0 invalid give a
        // summary of [Healthy, Healthy, Healthy, Missing] that is later passed to SetDimensions.
        AddDataForPieChart(VisualizationControl.healthyCount[Index], dataSummary, PlotHandler, Localizable.Strings.HealthyData);

        // With no healthy rows, the handler is asked to add the healthy category itself, before
        // the missing and invalid rows are added.
        if (VisualizationControl.healthyCount[Index] == 0)
        {
            AddEmptyHealthyCategory();
        }

        AddDataForPieChart(VisualizationControl.missingCount[Index], dataSummary, PlotHandler, Localizable.Strings.MissingData);

        AddDataForPieChart(VisualizationControl.invalidCount[Index], dataSummary, PlotHandler, Localizable.Strings.InvalidData);

        var c2 = dataSummary.ToArray();

        EndOfPieChartCode(c2);
    }

    public void VisualizeDataBox()
    {
        if (DataType is DataType.Decimal or DataType.Real or DataType.Integer)
        {
            InitializeMembersBox();
            InitializeBoxCode();

            // All non-NaN values go to the handler in one call, whereas the histogram is fed one
            // value at a time; the list must already have been filled by VisualizeDataHistogram.
            PlotHandler.AssignProperties(ValuesWithoutNan.ToArray(), DistributionPlotsModel, HtmlWriter);

            EndOfBoxCode();
        }
    }

    public void VisualizeDataScatter()
    {
        if (DataType is DataType.Decimal or DataType.Real or DataType.Integer)
        {
            // A scatter needs this column plus at least one other numeric column.
            if (NumericColumnIndexes.Count >= 2)
            {
                InitializeMembersScatter();
                InitializeScatterCode();
                EndOfScatterCode();
            }
        }
    }

    private void InitializeBarOrHistogramCode()
    {
        HtmlWriter.Write(PlotProvider.GetIDScriptStartCode(DistributionPlotsModel.PlotProperties, 0, IsLightMode));
        HtmlWriter.Write(PlotProvider.StartEmbedData());
    }

    private void InitializePieChartCode()
    {
        HtmlWriter.Write(PlotProvider.GetIDScriptStartCode(null, 0, IsLightMode));
        HtmlWriter.Write(PlotProvider.StartEmbedData());
    }

    private void InitializeBoxCode()
    {
        HtmlWriter.Write(PlotProvider.GetIDScriptStartCode(DistributionPlotsModel.PlotProperties, 0, false));
        HtmlWriter.Write(PlotProvider.StartEmbedData());
    }

    private void InitializeScatterCode()
    {
        HtmlWriter.Write(PlotProvider.GetIDScriptStartCode(DistributionPlotsModel.PlotProperties, 0, false));
        HtmlWriter.Write(PlotProvider.WriteNumericFieldsScatter(Columns,NumericColumnIndexes,Index));
        HtmlWriter.Write(PlotProvider.StartEmbedData());

        DistributionPlotsModel.PlotProperties.XAxisLabel = Column;

        // The Y label is the first numeric column that is not this one; for indexes [2, 5] it is
        // column 5 when Index is 2, and column 2 when Index is 5.
        if (NumericColumnIndexes[0] == Index)
        {
            DistributionPlotsModel.PlotProperties.YAxisLabel = Columns[NumericColumnIndexes[1]];
        }
        else
        {
            DistributionPlotsModel.PlotProperties.YAxisLabel = Columns[NumericColumnIndexes[0]];
        }

        // Writes one data block per other numeric column, pairing this column's cell texts with
        // Data at the same position i of NumericColumnIndexes.
        for (var i = 0; i < NumericColumnIndexes.Count; i++)
        {
           if(NumericColumnIndexes[i] != Index)
                HtmlWriter.Write(PlotProvider.WriteData(ValuesWithNull.ToArray(),Data[i]));
        }

        HtmlWriter.Write(PlotProvider.StopEmbedData());
    }


    private void InitializeHTML()
    {
        // Every later Write depends on this Open; EndHTMLCode closes the writer.
        HtmlWriter.Open();

        HtmlWriter.Write(PlotProvider.GetInitialRendererCode(null, false, 0));
    }

    private void AddValuesInLists(object[] c1)
    {
        for (var i = 0; i < c1.Length; i++)
        {
            // Each element must be a DataRowView; the cell at Index is read as text, so DBNull
            // becomes an empty string.
            var value = ((DataRowView)c1[i]).Row.ItemArray[Index].ToString();

            // Empty cells are recorded only in ValuesWithNull and never reach the plot handler.
            if (string.IsNullOrEmpty(value))
            {
                ValuesWithNull.Add(value);
                continue;
            }

            if (!value.Equals("NaN"))
                ValuesWithoutNan.Add(value);

            ValuesWithNull.Add(value);
            // Numeric cells equal to the localized NaN text are not plotted; other values go to
            // the handler one at a time.
            if (!IsNumericContainNAN(value) && !IsDataAbnormal())
                PlotHandler!.AssignProperties(new[] { value }, DistributionPlotsModel, HtmlWriter);
        }
    }

    private bool IsNumericContainNAN(string value)
    {
        return (DataType is DataType.Decimal or DataType.Real or DataType.Integer) && value.Equals(Localizable.Strings.NaN);
    }

    /// <summary>
    /// Types for which no bar chart or histogram is drawn.
    /// </summary>
    private bool IsDataAbnormal()
    {
        return DataType is DataType.Boolean or DataType.Binary or DataType.ByteArray or DataType.Any;
    }

    private void AddDataForPieChart(int count, List<string> dataSummary, PlotHandlerBase plotHandler2, string category)
    {
        // A count of zero adds nothing to the summary or the handler.
        for (var i = 0; i < count; i++)
        {
            dataSummary.Add(category);
            plotHandler2.AssignProperties(new[] { category }, DistributionPlotsModel, HtmlWriter);
        }
    }

    private void EndOfBarOrHistogramCode(string[] c2)
    {
        // A failure while finishing the calculation becomes an error message on the provider's
        // properties instead of propagating: null values, constant values, too many categories, or
        // a generic message otherwise.
        try
        {
            PlotHandler!.EndOfInputCalculation(DistributionPlotsModel, HtmlWriter);
        }
        catch (PlotsNullException)
        {
            PlotProvider.plotPropertiesBase.ErrorMessage =
                Localization.Localizable.Messages.DataPrepVisualizationCannotGenerateGraphDueToNullValues.Text;
            PlotProvider.plotPropertiesBase.Error = true;
        }
        catch (HistogramNullException)
        {
            PlotProvider.plotPropertiesBase.ErrorMessage =
                String.Format(Localization.Localizable.Messages.DataPrepVisualizationCannotGenerateHistogramDueToConstantValues.Text,Column);
            PlotProvider.plotPropertiesBase.Error = true;
        }
        catch (CategoryLevelLimitException)
        {
            PlotProvider.plotPropertiesBase.ErrorMessage =
                String.Format(Localization.Localizable.Messages.DataPrepVisualizationTooManyCategories.Text, Column);
            PlotProvider.plotPropertiesBase.Error = true;
        }
        catch (Exception)
        {
            PlotProvider.plotPropertiesBase.ErrorMessage =
                String.Format(Localization.Localizable.Messages.DataPrepVisualizationCannotGenerateData.Text, Column);
            PlotProvider.plotPropertiesBase.Error = true;
        }
        finally
        {
            // Runs whether or not an error occurred, so the embedded data block and the render
            // script are always closed.
            HtmlWriter.Write(PlotProvider.StopEmbedData());

            // The chart is keyed by the column name alone.
            string[] Keys = [Column];

            PlotHandler.SetDimensions(DistributionPlotsModel, HtmlWriter, Keys);

            // Remaining options are written only after a successful calculation; the closing
            // render code is written either way.
            if (!PlotProvider.plotPropertiesBase.Error)
            {
                HtmlWriter.Write(PlotProvider.SetRestofOptions());
            }
            HtmlWriter.Write(PlotProvider.SetClosingRenderCode());
        }
    }

    private void EndOfPieChartCode(string[] c2)
    {
        // Exceptions are not caught here; they propagate out of VisualizeData before the profile
        // table and the page end are written.
        PlotHandler.EndOfInputCalculation(DistributionPlotsModel, HtmlWriter);

        HtmlWriter.Write(PlotProvider.StopEmbedData());

        // The per-row category summary built in VisualizeDataPie serves as the dimension keys.
        PlotHandler.SetDimensions(DistributionPlotsModel, HtmlWriter, c2);

        HtmlWriter.Write(PlotProvider.SetRestofOptions());
        HtmlWriter.Write(PlotProvider.SetClosingRenderCode());
    }

    private void EndOfBoxCode()
    {
        // Same error handling as the bar path, except that there is no separate constant-value
        // case.
        try
        {
            PlotHandler!.EndOfInputCalculation(DistributionPlotsModel,HtmlWriter);
        }
        catch (PlotsNullException)
        {
            PlotProvider.plotPropertiesBase.ErrorMessage = Localization.Localizable.Messages.DataPrepVisualizationCannotGenerateGraphDueToNullValues.Text;
            PlotProvider.plotPropertiesBase.Error = true;
        }
        catch (CategoryLevelLimitException)
        {
            PlotProvider.plotPropertiesBase.ErrorMessage = String.Format(Localization.Localizable.Messages.DataPrepVisualizationTooManyCategories.Text, Column);
            PlotProvider.plotPropertiesBase.Error = true;
        }
        catch (Exception)
        {
            PlotProvider.plotPropertiesBase.ErrorMessage =
                String.Format(Localization.Localizable.Messages.DataPrepVisualizationCannotGenerateData.Text, Column);
            PlotProvider.plotPropertiesBase.Error = true;
        }
        finally
        {
            HtmlWriter.Write(PlotProvider.StopEmbedData());

            if (!PlotProvider.plotPropertiesBase.Error)
            {
                HtmlWriter.Write(PlotProvider.SetRestofOptions());
            }

            HtmlWriter.Write(PlotProvider.SetClosingRenderCode());
        }
    }
    private void EndOfScatterCode()
    {

            // Options are skipped if the provider's properties carry an error; the render code is
            // closed either way.
            if (!PlotProvider.plotPropertiesBase.Error)
            {
                HtmlWriter.Write(PlotProvider.SetRestofOptions());
            }

            HtmlWriter.Write(PlotProvider.SetClosingRenderCode());


    }

    private void AddEmptyHealthyCategory()
    {
        PlotHandler.AddEmptyHealthyCategory(DistributionPlotsModel, HtmlWriter);
    }

    private void AddProfileTableCode()
    {
        HtmlWriter.Write(ProfileTable.GetProfileTableCode());
        HtmlWriter.Write(ProfileTable.StyleTableCode());
    }

    private void EndHTMLCode()
    {
        // Uses the current provider, which is the pie one when called from VisualizeData; once the
        // writer is closed, nothing more can be written.
        HtmlWriter.Write(PlotProvider.AddDarkModeToggleFunction());
        HtmlWriter.Write(PlotProvider.SetClosingBodyHtmlCode());

        HtmlWriter.Close();
    }

    public string GetProfileParametersString()
    {
        // Valid only after VisualizeData has created ProfileTable.
        return ProfileTable.GetParametersString();
    }
}
