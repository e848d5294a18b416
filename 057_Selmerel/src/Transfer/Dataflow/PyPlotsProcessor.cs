/*
 * Wraps an image made by a Python script in an HTML page. Any Process call marks the processor as
 * used without reading the record. At end of input it writes zoom buttons, the image from the
 * model's TempPNG, the helper functions and the closing render code, in that order, then closes
 * the writer and stores the file path.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow
{
    internal class PyPlotsProcessor :
        PlotProcessorBase
    {
        private readonly DataflowItemDataPyScript PyPlot;

        public PyPlotsProcessor(DataflowRuntimeContext context, DataflowItemDataPyScript pyPlot, IMetaObject outputLayoutMeta)
            : base(context, pyPlot, outputLayoutMeta)
        {
            PyPlot = pyPlot;
            Context = context;
        }

        public void Process(RecordObject task)
        {
            // The record is ignored; one call is enough to have the page written at end of input.
            ProcessInvoked = true;

        }

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            if (ProcessInvoked)
            {
                HTMLWriter.Write(plotProvider.AddZoomButtons());
                
                // The path is read only here, so the image file must exist by the time end of
                // input runs.
                HTMLWriter.Write(plotProvider.AddImage(PyPlot.TempPNG));

                HTMLWriter.Write(plotProvider.AddFunctions());

                HTMLWriter.Write(plotProvider.SetClosingRenderCode());

                HTMLWriter.Close();

                PyPlot.TempFilePath = HTMLFileName;
            }

            base.EndOfInput(completedPrecedingActions, endOfInputComplete);
        }
    }
}
