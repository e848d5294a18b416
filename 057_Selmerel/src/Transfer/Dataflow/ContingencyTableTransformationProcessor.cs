/*
 * Runs an R contingency-table script over the included input fields and publishes the result
 * either as rows or as plots. As records pass through, PostProcessing collects the distinct values
 * of the last included field into a list that the model-info helper also receives. At end of input
 * the script writes the OCT and OCTFG files. Output copies the OCTFG rows into the outbound
 * record, while Visualize feeds OCTFG through a plot helper and then renders the model-info
 * helper. Every graph is filed by GraphMetaAccessor through AssignGraphs.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow
{
    internal class ContingencyTableTransformationProcessor : RScriptProcessor
    {
        /// <summary>
        /// Distinct last-field values in first-seen order; this same list object is handed to the
        /// model-info helper in the constructor.
        /// </summary>
        private readonly List<string> _lastColumnValues = new List<string>();

        public ContingencyTableTransformationProcessor(DataflowRuntimeContext context,
            DataflowItemDataContingencyTable contingencyTableModel) :
            base(
                context, contingencyTableModel,
                TempFileManager.GetTempFileName("ICT", "csv"))
        {
            RExecuter = new ContingencyTableRExecuter(contingencyTableModel);

            ContingencyTableModel = contingencyTableModel;

            Context = context;

            // Only Visualize previews get a model-info helper; otherwise ModelInfoProcessors stays
            // null.
            if (ContingencyTableModel.previewType == StatsPreviewType.Visualize)
            {
                ModelInfoProcessors = new List<IModelInfoProcessor>();
                AddProcessor(new ContingencyTableModelInfoProcessor(context, ContingencyTableModel, OutputFiles,
                    _lastColumnValues));
            }

            void AddProcessor(IModelInfoProcessor processor)
            {
                processor.OnGraphAssigned += ContingencyTableProcessorOnGraphAssigned;
                processor.UnhandledException += (_, info) => RaiseUnhandledException(info);

                ModelInfoProcessors?.Add(processor);
            }
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // Reset so that each run's plot graphs go back to slot 0.
            GraphMetaAccessor = 0;

            // Cleared before adding so that a repeated initialization does not add the same keys
            // twice, and each run gets new temp paths.
            OutputFiles.Clear();

            OutputFiles.Add("OCT", TempFileManager.GetTempFileName("OCT", "csv"));
            OutputFiles.Add("OCTFG", TempFileManager.GetTempFileName("OCTFG", "csv"));

            ModelInfoProcessors?.ForEach(x => x.Initialize());
        }

        private int GraphMetaAccessor { get; set; }

        private DataflowItemDataContingencyTable ContingencyTableModel { get; }

        private List<IModelInfoProcessor> ModelInfoProcessors { get; }

        private ContingencyTablePlotsProcessor ContingencyTablePlotsProcessor { get; set; }

        /// <summary>
        /// Every output path is returned for deletion, and input records may not contain nulls.
        /// </summary>
        protected override IEnumerable<string> FilesToDelete => OutputFiles.Values.ToArray();
        protected override bool AllowsNulls => false;

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            var args = new ContingencyTableRArguments()
            {
                SourceFilePath = SourceFilePath,
                DestinationFilePath = OutputFiles["OCT"],
                DestinationFileForGraph = OutputFiles["OCTFG"]
            };

            // Output is assigned only when the base reports through ProcessInvoked that the script
            // was invoked.
            EndOfInput(args);

            if (ProcessInvoked)
            {
                AssignOutput(completedPrecedingActions, endOfInputComplete);
            }
        }

        /// <summary>
        /// Leaves the processed record unchanged and only records the last included value. For
        /// example, included values [North, Shoes] add "Shoes" the first time it is seen.
        /// </summary>
        protected override RecordObject PostProcessing(object[] obj, RecordObject processed)
        {
            obj = FilterOutExcludedData(obj);
            var lastIndex = obj[obj.Length - 1].ToString();

            if (!_lastColumnValues.Contains(lastIndex))
            {
                _lastColumnValues.Add(lastIndex);
            }

            return processed;
        }

        private object[] FilterOutExcludedData(object[] obj)
        {
            // Expects obj to hold one value per layout field, in field order. With fields A
            // (included), B (excluded) and C (included) and values x, y, z, the result is [x, z].
            var size = ContingencyTableModel.Layout.Fields.Cast<BaseField>().Where(x => x.IsIncluded).Count();
            
            var filteredObj = new object[size];
            var j = 0;
            for (int i = 0; i < obj.Length; i++)
            {
                if (ContingencyTableModel.Layout.Fields[i].IsIncluded)
                {
                    filteredObj[j] = obj[i];
                    j++;
                }
            }

            return filteredObj;
        }


        protected override void AssignOutput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            if (ContingencyTableModel.previewType == StatsPreviewType.Output)
            {
                AssignValuesToOutput();
            }

            else if (ContingencyTableModel.previewType == StatsPreviewType.Visualize)
            {
                // The plot layout is ID, then each included field, then Frequency, all read as
                // strings. For example, included Region and Product give ID, Region, Product,
                // Frequency.
                var outputMetaHeaders = GetOutputLayoutHeadersForPlots(ContingencyTableModel.Layout);

                ContingencyTablePlotsProcessor = new ContingencyTablePlotsProcessor((DataflowRuntimeContext)Context, ContingencyTableModel,
                    outputMetaHeaders.Meta);

                ContingencyTablePlotsProcessor.OnGraphAssigned += ContingencyTableProcessorOnGraphAssigned;
                ContingencyTablePlotsProcessor.UnhandledException += (_, info) => RaiseUnhandledException(info);
                
                // Initialized before any record is fed to it.
                ContingencyTablePlotsProcessor.Initialize();

                RunPlotsProcessor(outputMetaHeaders);
                ContingencyTablePlotsProcessor.EndOfInput(completedPrecedingActions, endOfInputComplete);
                // Graphs reported before this line go to slot 0; the model-info helper's graphs
                // that follow go to slot 1.
                GraphMetaAccessor += 1;

                ModelInfoProcessors?.ForEach(x => x.Render(completedPrecedingActions, endOfInputComplete));
            }
        }

        private void ContingencyTableProcessorOnGraphAssigned(object sender, string e)
        {
            AssignGraphs(GraphMetaAccessor, e);
        }

        /// <summary>
        /// Each call builds a new output object holding a single child in slot index, with the
        /// graph text as its first value, and publishes it on its own.
        /// </summary>
        private void AssignGraphs(int index, string text)
        {
            var outputReferenced = Context.GetFromCacheOrCreate(ContingencyTableModel.OutboundMeta);
            var outputMeta = ContingencyTableModel.OutboundMeta.GetReferencedAt(0);

            var outputDataObject =
                new CDataObject(ContingencyTableModel.OutboundMeta.GetReferencedAt(0), null, null);

            void AssignHtmlText()
            {
                var child = new CDataObject(outputMeta.GetChildAt(index), null, null);
                child.SetValue(0, text);

                outputDataObject.Children[index].Add(child);
                outputReferenced.SetReferenced(outputDataObject, 0);
            }

            AssignHtmlText();

            RaiseTaskCompleted(outputReferenced);
        }

        private void RunPlotsProcessor(DelimitedLayout delimitedLayout)
        {
            var reader = new DelimitedReader(delimitedLayout, OutputFiles["OCTFG"], Context);

            reader.Open();

            try
            {
                while (true)
                {
                    var record = reader.Process();

                    if (record == null)
                        break;
                
                    ContingencyTablePlotsProcessor.Process(record);
                }
            }
            finally
            {
                reader.Close();
            }
        }

        private void AssignValuesToOutput()
        {
            // Output mode publishes the OCTFG file, the same file the plots read, and not OCT.
            // Each row is rounded and added as a child in slot 0.
            var summaryData = OutputFiles["OCTFG"].ConvertCSVtoDataTable();

            var modelOutboundMeta = ContingencyTableModel.OutboundMeta;
            var outbound = Context.GetFromCacheOrCreate(modelOutboundMeta);
            var outboundDataObject = new CDataObject(modelOutboundMeta.GetReferencedAt(0), null, null);

            var outputLayoutMeta = ContingencyTableModel.OutboundMeta.GetReferencedAt(0);

            for (int i = 0; i < summaryData.Rows.Count; i++)
            {
                var record = new CDataObject(outputLayoutMeta.GetChildAt(0), null, null);
                var roundedRecords =
                    ContingencyTableModel.RoundToDecimals(
                        summaryData.Rows[i].ItemArray.SubArray<object>(0, summaryData.Columns.Count));
                record.SetValues(roundedRecords);
                outboundDataObject.Children[0].Add(record);
            }

            outbound.SetReferenced(outboundDataObject, 0);

            RaiseTaskCompleted(outbound);
        }

        private DelimitedLayout GetOutputLayoutHeadersForPlots(BaseLayout layout)
        {
            DelimitedLayout delimitedLayout = new DelimitedLayout();

            delimitedLayout.AddField("ID", DataType.String);

            foreach (RecordField element in layout.Meta.Elements)
            {
                if(element.IsIncluded)
                    delimitedLayout.AddField(element.Name, DataType.String);
            }
            
            delimitedLayout.AddField("Frequency", DataType.String);

            return delimitedLayout;
        }
    }
}
