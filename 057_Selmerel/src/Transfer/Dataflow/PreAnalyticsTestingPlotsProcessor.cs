/*
 * Builds an HTML plot for pre-analytics testing, handling each record according to the kind of
 * plot properties configured. Each record is rounded by the model and checked for nulls or
 * infinity. Scatter plots write the raw values straight in as a data row. Box, histogram and other
 * plots go through the plot handler; histogram and other plots first check the category limit, and
 * the other plots also swap the first two values. EndOfInput runs the same finishing sequence as
 * the distribution plots, ending with the file path stored on the model.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow
{
    internal class PreAnalyticsTestingPlotsProcessor :
        PlotProcessorBase, IProvidesGraph
    {
        private readonly DataflowItemDataPreAnalyticsTesting PreAnalyticsObject;
        private readonly ISupportsMultiGraphs ParentProcessor;
        public event EventHandler<string> OnGraphAssigned;


        public PreAnalyticsTestingPlotsProcessor(
            DataflowRuntimeContext context,
            DataflowItemDataPreAnalyticsTesting preAnalyticsObject,
            IMetaObject outputLayoutMeta,
            ISupportsMultiGraphs parentProcessor = null)
            : base(context, preAnalyticsObject, outputLayoutMeta)
        {
            ParentProcessor = parentProcessor;
            PreAnalyticsObject = preAnalyticsObject;
            Context = context;
        }

        public void Process(RecordObject processed)
        {
            ProcessInvoked = true;
            CheckRecordLimit();
            var obj = processed.GetValues().ToArray();

            // Rounding happens before the null and infinity check, so the check sees the rounded
            // values.
            obj = PreAnalyticsObject.RoundToDecimals(obj);

            CheckForNullsOrInfinity(obj);

            if (plotProvider.plotPropertiesBase is ScatterProperties)
            {
                // Scatter rows are read again from the record, so the rounded values are used only
                // for the check and the raw values are what gets written.
                obj = processed.GetValues().ToArray();
                HTMLWriter.Write(plotProvider.GetSingleDataRecord(obj));
            }
            else if (plotProvider.plotPropertiesBase is BoxProperties)
            {
                plotHandler.AssignProperties(
                obj,
                PreAnalyticsObject,
                HTMLWriter);
            }
            else if (plotProvider.plotPropertiesBase is HistogramProperties)
            {
                plotHandler.CheckCategoriesLimit(PreAnalyticsObject);

                plotHandler.AssignProperties(
                obj,
                PreAnalyticsObject,
                HTMLWriter);
            }
            else
            {
                plotHandler.CheckCategoriesLimit(PreAnalyticsObject);

                // Example: a record [a, b, …] reaches the handler as [b, a]; every column after
                // the second is dropped.
                plotHandler.AssignProperties(
                new object[] { obj[1], obj[0] },
                PreAnalyticsObject,
                HTMLWriter);
            }
            // Every processed record is counted, whatever the plot type.
            plotProvider.plotPropertiesBase.DataSetCount++;
        }

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            if (ProcessInvoked)
            {
                plotHandler.EndOfInputCalculation(
                    PreAnalyticsObject,
                    HTMLWriter);
                HTMLWriter.Write(plotProvider.StopEmbedData());

                // Dimensions are written after the data block is closed and before the remaining
                // options.
                plotHandler.SetDimensions(
                    PreAnalyticsObject, HTMLWriter);

                HTMLWriter.Write(plotProvider.SetRestofOptions());

                HTMLWriter.Write(plotProvider.SetClosingRenderCode());

                HTMLWriter.Close();

                PreAnalyticsObject.TempFilePath = HTMLFileName;
            }

            base.EndOfInput(completedPrecedingActions, endOfInputComplete);
        }

        protected override void AssignOutput()
        {
            OnGraphAssigned?.Invoke(this, HTMLText.ToString());
        }
    }
}
