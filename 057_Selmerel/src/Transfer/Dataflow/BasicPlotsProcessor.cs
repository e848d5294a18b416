/*
 * Builds scatter or line plots from dataflow records. OnInitialize picks a plot handler for the
 * plot type, records which input columns the plot uses, and clears any categories left over from
 * an earlier run. Each task's mapped record goes through Processor, gets default values, is
 * checked for nulls or infinity, and increases the model's DataSetCount. At end of input, and only
 * if a record arrived, dimensions, options and closing code are written and the HTML file path is
 * stored on the model. OnTerminate closes and deletes the per-category files held in
 * CategoriesFiles.
 */
using Selmerel.Core;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow;

/// <summary>
/// Dataflow Processor of Basic plots.
/// </summary>
internal class BasicPlotsProcessor
    : PlotProcessorBase
{
    protected readonly DataflowItemDataBasicPlots BasicPlotsModel;

    /// <summary>
    /// Maps category keys to writers. OnTerminate casts every value to DelimitedWriter, so only
    /// DelimitedWriter values can be stored here without failing that cast.
    /// </summary>
    protected readonly Dictionary<string, object> CategoriesFiles = new();


    public BasicPlotsProcessor(DataflowRuntimeContext context, DataflowItemDataBasicPlots basicPlotsModel, IMetaObject outputLayoutMeta) : base(context, basicPlotsModel, outputLayoutMeta)
    {
        BasicPlotsModel = basicPlotsModel;
        Context = context;
    }

    protected override void OnInitialize()
    {
        base.OnInitialize();
        // Any plot type other than Scatter or Line throws NotSupportedException during
        // initialisation.
        plotHandler = BasicPlotsModel.PlotProperties.plotType switch
        {
            PlotType.Scatter => new PlotHandlerScatter(),
            PlotType.Line => new PlotHandlerLine(),
            _ => throw new NotSupportedException(),
        };
        RecordIndexes = GetRecordIndexes();

        //reinitializing model categories
        (BasicPlotsModel.PlotProperties as CategoricalPlotProperties)?.CategoriesData.Clear();
    }

    /// <summary>
    /// Scatter indexes come in this order: X, Y, then the category index if IncludeCategories is
    /// set, then the circle-size index if IncludeSize is set. For example, a scatter with
    /// categories and no size gives [X, Y, Category]. A line plot gives only [X], and any other
    /// type gives an empty array.
    /// </summary>
    private int[] GetRecordIndexes()
    {

        List<int> indexes = [];

        switch (BasicPlotsModel.PlotProperties.plotType)
        {
            case PlotType.Scatter:
                indexes.Add(((ScatterProperties)BasicPlotsModel.PlotProperties).XAxisIndex);
                indexes.Add(((ScatterProperties)BasicPlotsModel.PlotProperties).YAxisIndex);
                if (((ScatterProperties)BasicPlotsModel.PlotProperties).IncludeCategories)
                    indexes.Add(((ScatterProperties)BasicPlotsModel.PlotProperties).CategoryIndex);
                if (((ScatterProperties)BasicPlotsModel.PlotProperties).IncludeSize)
                    indexes.Add(((ScatterProperties)BasicPlotsModel.PlotProperties).CircleSizeIndex);
                break;
            case PlotType.Line:
                indexes.Add(((LineProperties)BasicPlotsModel.PlotProperties).XAxisIndex);
                break;
            default:
                break;
        }
        return indexes.ToArray();
    }
    
    public override void Process(IDataflowTask task)
    {
        ProcessRecord(task);
    }

    /// <summary>
    /// CheckRecordLimit runs before the record is read. The record is taken from
    /// task.Mapped.Referenced at MapGroupIndex and must be a RecordObject, or the cast throws.
    /// </summary>
    private void ProcessRecord(IDataflowTask task)
    {
        ProcessInvoked = true;
        CheckRecordLimit();

        var processed = Processor.Process((RecordObject)task.Mapped.Referenced[task.MapGroupIndex]);
        AssignDefaultValues(processed);
        var processedValues = processed.Values.ToArray();
        CheckForNullsOrInfinity(processedValues);
        BasicPlotsModel.PlotProperties.DataSetCount++;
    }

    /// <summary>
    /// Returns null for a null item or one whose text is empty. Any other text goes to
    /// double.Parse, so "3.5" gives 3.5 and "abc" throws FormatException.
    /// </summary>
    protected static double? TryGetDouble(object? item)
    {
        if (item == null || string.IsNullOrEmpty(item.ToString())) return null;
        return double.Parse(item.ToString());
    }

    public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
    {
        // Returns early when no record arrived, so base.EndOfInput is skipped as well in that
        // case.
        if (!ProcessInvoked) return;
        ProcessEoI();
        base.EndOfInput(completedPrecedingActions, endOfInputComplete);
    }

    private void ProcessEoI()
    {
        // Dimensions come before the remaining options, and the closing render code must be
        // written before the writer is closed.
        plotHandler.SetDimensions(BasicPlotsModel, HTMLWriter);
        HTMLWriter.Write(plotProvider.SetRestofOptions());
        HTMLWriter.Write(plotProvider.SetClosingRenderCode());
        HTMLWriter.Close();
        BasicPlotsModel.TempFilePath = HTMLFileName;
    }

    /// <summary>
    /// Forwards the handler's error to RaiseUnhandledException.
    /// </summary>
    public void BasicPlotsTransformationProcessor_UnhandledException(object sender, UnhandledErrorEventArgs e)
    {
        RaiseUnhandledException(e);
    }

    /// <summary>
    /// Wraps each object array in a RecordObject with the writer's layout and writes it. An empty
    /// list writes nothing.
    /// </summary>
    public void CopyData(DelimitedWriter delimitedWriter, List<object[]> obj)
    {
        foreach (var record in obj)
        {
            var thisRecord = new RecordObject(delimitedWriter.Layout);
            thisRecord.SetValues(record);
            delimitedWriter.Process(thisRecord);
        }
    }

    /// <summary>
    /// An empty string becomes the localised NULL text, and a whitespace-only string such as "   "
    /// becomes a single space; null stays unchanged. The empty check must come first because an
    /// empty string also passes IsNullOrWhiteSpace.
    /// </summary>
    protected void ReplaceNullsAndBlanksByIndex(object[] obj, int index)
    {
        if (obj[index] != null && string.IsNullOrEmpty(obj[index].ToString()))
        {
            obj[index] = Selmerel.Localization.Localizable.Strings.NULL;
        }
        else if (obj[index] != null && string.IsNullOrWhiteSpace(obj[index].ToString()))
        {
            obj[index] = " ";
        }
    }

    /// <summary>
    /// Each category writer is closed before its file is deleted. The clean-up runs only for
    /// categorical plot properties on a non-null model.
    /// </summary>
    protected override void OnTerminate()
    {
        if (BasicPlotsModel?.PlotProperties is not null)
        {
            if (BasicPlotsModel.PlotProperties is CategoricalPlotProperties)
            {
                foreach (var categoryFile in CategoriesFiles)
                {
                    ((DelimitedWriter)categoryFile.Value).Close();
                    FilePath.DeleteFile(((DelimitedWriter)categoryFile.Value).FilePath, null);
                }
            }
        }

        base.OnTerminate();
    }
}
