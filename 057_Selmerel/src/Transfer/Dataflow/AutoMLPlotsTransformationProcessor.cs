/*
 * Turns AutoML result records into an HTML plot and passes the finished HTML text to subscribers
 * of OnGraphAssigned through AssignOutput. Each call to Process sends two values to the plot
 * handler: the chosen metric value and the record's first value. EndOfInput finishes the HTML only
 * when ProcessInvoked is set, so Process or InvokeProcessor must run first. Image-file plots skip
 * the data calculation and only give the plot provider the ROC PNG path.
 */
using Selmerel.Core;
using Selmerel.Visualization;
using System;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Dataflow Processor of AutoML plot transformation.
    /// </summary>
    internal class AutoMLPlotsTransformationProcessor
        : PlotProcessorBase, IProvidesGraph
    {
        private readonly DataflowItemDataAutoML AutoMLModel;

        public event EventHandler<string> OnGraphAssigned;

        public AutoMLPlotsTransformationProcessor(DataflowRuntimeContext context, DataflowItemDataAutoML autoML, IMetaObject outputLayoutMeta) : base(context, autoML, outputLayoutMeta)
        {
            AutoMLModel = autoML;
            Context = context;
        }

        public void Process(RecordObject processed, int metricIndex)
        {
            ProcessInvoked = true;
            CheckRecordLimit();
            var values = processed.Values.ToArray();
            // Builds a two-element array with the metric first and the record's first value
            // second. For example, values [a, b, c] with metricIndex 2 become [c, a]. A
            // metricIndex outside the record throws IndexOutOfRangeException.
            values = new object[] { values[metricIndex], values[0]};
            
            CheckForNullsOrInfinity(values);
            plotHandler.CheckCategoriesLimit(AutoMLModel);
            plotHandler.AssignProperties(values, AutoMLModel, HTMLWriter);
            plotProvider.plotPropertiesBase.DataSetCount++;
        }

        /// <summary>
        /// Sets the flag without any data, so EndOfInput still writes the closing render code, for
        /// example for an image-file plot that receives no records.
        /// </summary>
        public void InvokeProcessor()
        {
            ProcessInvoked = true;
        }

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            if (ProcessInvoked)
            {
                // An image-file plot writes no embedded data, dimensions or options; it only sets
                // the PNG path for the renderer.
                if (AutoMLModel.PlotProperties.plotType == PlotType.ImageFile)
                {
                    plotProvider.plotPropertiesBase.PngPath = AutoMLModel.ROCPngPath;
                }
                else
                {
                    plotHandler.EndOfInputCalculation(AutoMLModel, HTMLWriter);
                    HTMLWriter.Write(plotProvider.StopEmbedData());
                    plotHandler.SetDimensions(AutoMLModel, HTMLWriter);
                    HTMLWriter.Write(plotProvider.SetRestofOptions());
                }
                // Both branches reach this point, so the closing code, the writer close and the
                // stored file path apply to image and data plots alike.
                HTMLWriter.Write(plotProvider.SetClosingRenderCode());
                HTMLWriter.Close();
                AutoMLModel.TempFilePath = HTMLFileName;
            }
           
            // Runs even when nothing was processed, so the base end-of-input handling is never
            // skipped.
            base.EndOfInput(completedPrecedingActions, endOfInputComplete);
            
        }

        protected override void AssignOutput()
        {
            OnGraphAssigned?.Invoke(this, HTMLText.ToString());
        }
    }
}
