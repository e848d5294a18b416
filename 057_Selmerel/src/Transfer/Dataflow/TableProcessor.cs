/*
 * Streams records into an HTML table. OnInitialize opens a writer on a temporary file together
 * with the HTMLText builder, then writes the renderer's opening code and column setup. Process
 * appends one row for each task that carries an "Input" object. When input is complete, EndOfInput
 * writes the closing code, closes the writer and emits one outbound object. That object holds the
 * accumulated HTML text as its first value. OnInitialize must run before Process, because
 * HTMLWriter is only assigned there.
 */
using Selmerel.Core;
using Selmerel.Visualization;
using System.Text;

namespace Selmerel.Transfer.Dataflow;

public class TableProcessor
 : AsyncSetProcessorBase
{
    private readonly DataflowItemDataTable ItemData;
    private readonly IMetricRenderer Renderer;
    private readonly StringBuilder HTMLText = new();
    private HTMLWriter HTMLWriter;

    public TableProcessor(DataflowItemDataTable itemData,
        DataflowRuntimeContext context) : base(itemData.Name)
    {
        ItemData = itemData;
        Context = context;
        // The renderer is chosen by the step's HtmlSerialization setting.
        Renderer = MetricRendererFactory.GetRenderer(itemData.MetricProperties.HtmlSerialization);
    }

    protected override void OnInitialize()
    {
        var tempFile = TempFileManager.GetTempFileName("Temp", "html");
        HTMLWriter = new HTMLWriter(tempFile, HTMLText);
        // Writer errors are passed on as this processor's unhandled exceptions.
        HTMLWriter.UnhandledException += Writer_UnhandledException;
        HTMLWriter.Open();
        HTMLWriter.Write(Renderer.GetInitialRendererCode(
            ((TableMetricProperties)ItemData.MetricProperties).Header));
        HTMLWriter.Write(Renderer.InitializeUi(ItemData.GetColumnNames()));
    }

    private void Writer_UnhandledException(object sender, UnhandledErrorEventArgs e)
    {
        RaiseUnhandledException(e);
    }

    /// <summary>
    /// This method will take incoming data and continue to write the resulting records to the output html file.
    /// </summary>
    public override void Process(IDataflowTask task)
    {
        // Tasks with no mapped data or no "Input" object are skipped without writing a row.
        if (task.Mapped == null)
            return;

        var inputObject = task.Mapped.GetReferencedOrNull("Input");

        if (inputObject == null)
            return;

        HTMLWriter.Write(inputObject.ToHtmlTableRow());
    }

    /// <summary>
    /// This method closes the html table string and outputs one record containing the html data as text.
    /// </summary>
    public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions,
        bool endOfInputComplete)
    {
        // Nothing is written or emitted until endOfInputComplete is true.
        if (endOfInputComplete)
        {
            HTMLWriter.Write(Renderer.GetClosingRendererCode());
            HTMLWriter.Close();
            // The output object comes from the context cache and is filled with one referenced
            // object, whose first value is the HTML text gathered through the builder given to the
            // writer.
            var obj = Context.GetFromCacheOrCreate(ItemData.OutboundMeta);
            var outData = new CDataObject(ItemData.OutboundMeta.GetReferencedAt(0));
            outData.SetValue(0, HTMLText.ToString());
            obj.SetReferenced(outData, 0);
            RaiseTaskCompleted(obj, false);
        }
    }
}
