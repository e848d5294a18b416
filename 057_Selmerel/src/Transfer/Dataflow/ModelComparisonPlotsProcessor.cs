/*
 * Builds a distribution plot that compares models on one chosen metric, and emits the HTML as a
 * row of an output data object. Each record is passed through Processor and given default values.
 * It is then reduced to algorithm, id and the selected metric column, checked and pre-processed,
 * and handed to a distribution plot handler created from the model's properties. End of input
 * finishes the handler, closes the data block, sets the dimensions and the render code, and stores
 * the file path. AssignOutput then collects the HTML into Graphs and AssignGraphs packs each graph
 * into a child row of the outbound object before raising task completion.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow
{
    internal class ModelComparisonPlotsProcessor
        : PlotProcessorBase, ISupportsMultiGraphs
    {
        private readonly DataflowItemDataModelComparison ModelComparisonItemData;
        /// <summary>
        /// Set to this instance in the constructor, so Graphs and OutboundMeta are read and written
        /// on this same object.
        /// </summary>
        private readonly ISupportsMultiGraphs ParentProcessor;

        public ModelComparisonPlotsProcessor(
            DataflowRuntimeContext context,
            DataflowItemDataModelComparison modelComparisonItemData,
            IMetaObject outputLayoutMeta,
            ISupportsMultiGraphs parentProcessor = null)
            : base(context, modelComparisonItemData, outputLayoutMeta)
        {
            ParentProcessor = this;
            ModelComparisonItemData = modelComparisonItemData;
            Context = context;
            plotHandler = PlotHelper.CreateDistributionPlotHandler(
                ModelComparisonItemData.PlotProperties,
                HTMLWriter);
        }

        public List<string> Graphs { get; set; }
        public IMetaObject OutboundMeta { get; set; }

        public override void Process(IDataflowTask task)
        {
            ProcessInvoked = true;
            ProcessRecord(task);
        }

        private void ProcessRecord(IDataflowTask task)
        {
            CheckRecordLimit();

            // The referenced record for this task's map group is transformed first; every later
            // step works on the transformed record.
            var processed = Processor.Process((RecordObject)task.Mapped.Referenced[task.MapGroupIndex]);

            AssignDefaultValues(processed);

            var obj = processed.GetValues().ToArray();

            var metricIndex = GetMetricIndex(ModelComparisonItemData);
            // Only three values reach the handler: algorithm from column 0, id from column 1 and
            // the metric column chosen by GetMetricIndex.
            obj = GetValuesForVisualization(obj, metricIndex);

            CheckForNullsOrInfinity(obj);
            processed = PreProcessing(processed, out var check);
            // Records rejected by PreProcessing return before the handler sees them and are not
            // counted.
            if (!check) return;

            plotHandler.CheckCategoriesLimit(ModelComparisonItemData);

            plotHandler.AssignProperties(obj, ModelComparisonItemData, HTMLWriter);
            plotProvider.plotPropertiesBase.DataSetCount++;
        }

        private object[] GetValuesForVisualization(object[] obj, int index)
        {
            // Swaps the order of the first two columns. Example: [A, 7, …] with index 4 becomes
            // [A, 7, obj[4]], that is algorithm, id and metric.
            var id = obj[1];
            var algorithm = obj[0];
            var metric = obj[index];
            return new[] { algorithm, id, metric };
        }

        /// <summary>
        /// Also stores the metric name on the StackedBarProperties, so the properties must be of
        /// that type.
        /// </summary>
        private int GetMetricIndex(DataflowItemDataModelComparison itemData)
        {
            ((StackedBarProperties)itemData.PlotProperties).comparisonMetric = itemData.ComparisonMetric.ToString();
            if (itemData.ComparisonMetric is ComparisonMetric.R_Squared)
            {
                return 3;
            }

            if (itemData.ComparisonMetric is ComparisonMetric.RMSE)
            {
                return 4;
            }

            if (itemData.ComparisonMetric is ComparisonMetric.Mean_Absolute_Error)
            {
                return 5;
            }

            // Any metric other than the three named above maps to column 6.
            return 6;
        }

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            // Skipped when called from the end-of-input notification, so the HTML is finished only
            // once.
            if (ProcessInvoked && !InvokedByEOINotification)
            {
                EoIDistributionPlot();
            }

            base.EndOfInput(completedPrecedingActions, endOfInputComplete);
        }

        private void EoIDistributionPlot()
        {
            plotHandler.EndOfInputCalculation(
                ModelComparisonItemData,
                HTMLWriter);
            HTMLWriter.Write(plotProvider.StopEmbedData());

            plotHandler.SetDimensions(
                ModelComparisonItemData, HTMLWriter);

            HTMLWriter.Write(plotProvider.SetRestofOptions());

            HTMLWriter.Write(plotProvider.SetClosingRenderCode());

            HTMLWriter.Close();

            ModelComparisonItemData.TempFilePath = HTMLFileName;
        }


        protected override void AssignOutput()
        {
            var parentProcessor = ParentProcessor;
            if (parentProcessor == null) return;
            // Graphs is reset before the add, and because the parent is this instance, the list
            // ends up holding just this plot's HTML.
            Graphs = new List<string>();
            {
                // OutboundMeta must be set before AssignGraphs, which reads it right away.
                parentProcessor.OutboundMeta = ModelComparisonItemData.OutboundMeta;
                parentProcessor.Graphs?.Add(HTMLText.ToString());
                AssignGraphs();
            }
        }

        public void AssignGraphs()
        {
            var outputReferenced = Context.GetFromCacheOrCreate(OutboundMeta);
            var outputMeta = OutboundMeta.GetReferencedAt(0);
            var outputDataObject = new CDataObject(OutboundMeta.GetReferencedAt(0));
            // Each graph becomes one child row with its text in column 0. SetReferenced is called
            // on every pass with the same output object.
            Graphs.ForEach(
                graph =>
                {
                    var text = graph;
                    var childDataObject = new CDataObject(outputMeta.GetChildAt(0));
                    childDataObject.SetValue(0, text);
                    outputDataObject.Children[0].Add(childDataObject);
                    outputReferenced.SetReferenced(outputDataObject, 0);
                });
            // Raised once, after all graphs have been added.
            RaiseTaskCompleted(outputReferenced, false);
        }
    }
}
