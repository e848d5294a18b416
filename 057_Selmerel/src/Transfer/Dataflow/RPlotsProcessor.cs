/*
 * Wraps an image made by an R script in an HTML page, but only if the image file exists when
 * Process is called. At end of input the image path is put on the plot properties before the
 * functions and the closing render code are written, and the HTML file path is then stored on the
 * model.
 */
using System.IO;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow
{
    internal class RPlotsProcessor : PlotProcessorBase
    {
        private readonly DataflowItemDataRScript RPlot;

        public RPlotsProcessor(DataflowRuntimeContext context, DataflowItemDataRScript rPlot, IMetaObject outputLayoutMeta)
            : base(context, rPlot, outputLayoutMeta)
        {
            RPlot = rPlot;
            Context = context;
        }

        public void Process(RecordObject task)
        {
            // Existence is checked on each call; one call that finds the file is enough, and a
            // missing file leaves no page written.
            if (File.Exists(RPlot.TempPNG))
            {
                ProcessInvoked = true;
            }
        }


        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            if (ProcessInvoked)
            {
                // Set before AddFunctions so that the image path is available when the functions
                // are written.
                plotProvider.plotPropertiesBase.PngPath = RPlot.TempPNG;
                
                HTMLWriter.Write(plotProvider.AddFunctions());
                
                HTMLWriter.Write(plotProvider.SetClosingRenderCode());
                
                HTMLWriter.Close();
                
                RPlot.TempFilePath = HTMLFileName;
            }

            base.EndOfInput(completedPrecedingActions, endOfInputComplete);
        }
    }
}
