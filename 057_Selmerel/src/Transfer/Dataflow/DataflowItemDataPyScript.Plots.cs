/*
 * Wraps an image already produced by a Python script into an HTML page with zoom controls. Process
 * only marks that input arrived. EndOfInput writes the zoom buttons, the image from the item's PNG
 * path, script functions and closing code, then closes the file and records its path.
 */
using Selmerel.Core;
using Selmerel.Visualization;
using Selmerel.DataTransfer.Dataflow;

namespace Selmerel.Transfer.Dataflow;
internal class PyPlotsTransformationProcessor : PlotProcessorBase
{
    readonly DataflowItemDataPyScript PyPlot;
    public PyPlotsTransformationProcessor(DataflowRuntimeContext context, DataflowItemDataPyScript pyPlot)
    : base(context, pyPlot) 
    {
        PyPlot = pyPlot;
        Context = context;
    }
    public void Process(RecordObject task)
    {
        // Records are otherwise ignored; the flag alone decides whether EndOfInput builds the
        // page.
        ProcessInvoked = true;
    }
    public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
    {
        // With no input, no page is written and no path is set, but base.EndOfInput still runs.
        if (ProcessInvoked == true)
        {
            HTMLWriter.Write(plotProvider.AddZoomButtons());
            HTMLWriter.Write(plotProvider.AddImage(PyPlot.TempPNG));
            HTMLWriter.Write(plotProvider.AddFunctions());
            HTMLWriter.Write(plotProvider.SetClosingRenderCode());
            HTMLWriter.Close();
            PyPlot.TempFilePath = HTMLFileName;
        }
        base.EndOfInput(completedPrecedingActions, endOfInputComplete);
    }
}
