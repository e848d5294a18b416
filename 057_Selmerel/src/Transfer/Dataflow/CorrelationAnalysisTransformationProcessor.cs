/*
 * Runs a correlation analysis script over the step's input and turns the results into either
 * tabular output or graph HTML, depending on the model's preview type. OnInitialize creates four
 * temp result paths under the keys "OCA", "PVCA", "SCA" and "SECA". EndOfInput passes those paths,
 * with the source file, to the base script processor. If the script ran, AssignOutput reads the
 * files back: in Output mode the CSVs become child records of the outbound reference, and in
 * Visualize mode the "OCA" matrix is streamed through a plots processor and model-info processors.
 * GraphMetaAccessor is shared state that chooses the child slot each graph event writes into.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow
{
    internal class CorrelationAnalysisTransformationProcessor : RScriptProcessor
    {
        public CorrelationAnalysisTransformationProcessor(DataflowRuntimeContext context, DataflowItemDataCorrelationAnalysis correlationAnalysisModel)
            : base(context, correlationAnalysisModel, TempFileManager.GetTempFileName("ICA"))
        {
            RExecuter = new CorrelationAnalysisRExecuter(correlationAnalysisModel);

            CorrelationAnalysis = correlationAnalysisModel;
            Context = context;

            // Model-info processors exist only in Visualize mode. Otherwise ModelInfoProcessors
            // stays null, and every later use goes through ?. so Output mode skips them.
            if (CorrelationAnalysis.previewType == StatsPreviewType.Visualize)
            {
                ModelInfoProcessors = new List<IModelInfoProcessor>();


                // The processor gets the OutputFiles dictionary so it can reach the result paths
                // registered in OnInitialize.
                AddProcessor(new CorrelationAnalysisModelInfoProcessor(context, CorrelationAnalysis, OutputFiles));
            }

            // Connects each processor's graph event to the shared handler and forwards its
            // unhandled exceptions through this processor's RaiseUnhandledException.
            void AddProcessor(IModelInfoProcessor processor)
            {
                processor.OnGraphAssigned += CorrelationAnalysisProcessorOnGraphAssigned;
                processor.UnhandledException += (_, info) => RaiseUnhandledException(info);
                ModelInfoProcessors?.Add(processor);
            }
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // Each run starts writing graphs into child slot 0.
            GraphMetaAccessor = 0;

            // Cleared first so that a repeated initialize replaces the paths instead of adding the
            // same four keys again.
            OutputFiles.Clear();
            OutputFiles.Add("OCA", TempFileManager.GetTempFileName("OCA"));
            OutputFiles.Add("PVCA", TempFileManager.GetTempFileName("PVCA"));
            OutputFiles.Add("SCA", TempFileManager.GetTempFileName("SCA"));
            OutputFiles.Add("SECA", TempFileManager.GetTempFileName("SECA"));

            // Info processors are initialized only after the result paths exist.
            ModelInfoProcessors?.ForEach(x => x.Initialize());
        }

        /// <summary>
        /// Child slot of the first referenced outbound meta that receives the next graph text: 0
        /// for plot output, then 1 once AssignOutput advances it.
        /// </summary>
        private int GraphMetaAccessor { get; set; }

        private DataflowItemDataCorrelationAnalysis CorrelationAnalysis { get; }

        private List<IModelInfoProcessor> ModelInfoProcessors { get; }

        private CorrelationAnalysisPlotsProcessor CorrelationAnalysisPlotsProcessor { get; set; }

        /// <summary>
        /// Every temp result path is returned for deletion, including the ones a given correlation
        /// type never fills.
        /// </summary>
        protected override IEnumerable<string> FilesToDelete => OutputFiles.Values.ToArray();

        protected override bool AllowsNulls => true;

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            var arguments = new CorrelationAnalysisRArguments()
            {
                SourceFilePath = SourceFilePath,
                DestinationFilePath = OutputFiles["OCA"],
                DestinationPValuePath = OutputFiles["PVCA"],
                DestinationStatPath = OutputFiles["SCA"],
                DestinationStdErrorPath = OutputFiles["SECA"]
            };

            base.EndOfInput(arguments);


            // Results are read only when the script actually ran; otherwise the result files are
            // not used.
            if (ProcessInvoked)
            {
                AssignOutput(completedPrecedingActions, endOfInputComplete);
            }
        }

        protected override void AssignOutput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            // The two preview types are checked separately, so any other preview type assigns
            // nothing.
            if (CorrelationAnalysis.previewType == StatsPreviewType.Output)
            {
                AssignValuesToOutput();
            }

            if (CorrelationAnalysis.previewType == StatsPreviewType.Visualize)
            {
                // The matrix file is read with one string "Variables" column followed by one Real
                // column per included input field.
                var delimitedLayout = GetOutputLayoutHeaders(CorrelationAnalysis.Layout);

                CorrelationAnalysisPlotsProcessor = new CorrelationAnalysisPlotsProcessor((DataflowRuntimeContext)Context, CorrelationAnalysis, delimitedLayout.Meta);

                CorrelationAnalysisPlotsProcessor.OnGraphAssigned += CorrelationAnalysisProcessorOnGraphAssigned;
                CorrelationAnalysisPlotsProcessor.UnhandledException += (_, info) => RaiseUnhandledException(info);

                CorrelationAnalysis.PlotProperties.Title = "Correlation Matrix";

                RunPlotsProcessor(delimitedLayout);

                CorrelationAnalysisPlotsProcessor.EndOfInput(completedPrecedingActions, endOfInputComplete);

                // Graphs raised during the plot run above use slot 0; graphs from the model-info
                // processors rendered next use slot 1.
                GraphMetaAccessor++;

                ModelInfoProcessors?.ForEach(x => x.Render(completedPrecedingActions, endOfInputComplete));
            }
        }

        private void CorrelationAnalysisProcessorOnGraphAssigned(object sender, string e)
        {
            // The slot comes from the current GraphMetaAccessor, so it depends on whether the
            // event fires before or after the increment in AssignOutput.
            AssignGraphs(GraphMetaAccessor, e);
        }

        /// <summary>
        /// Each call builds a fresh data object that holds only this one graph under child slot
        /// index. It stores that object as referenced item 0 of the cached output record and
        /// signals completion.
        /// </summary>
        private void AssignGraphs(int index, string text)
        {
            var outputReferenced = Context.GetFromCacheOrCreate(CorrelationAnalysis.OutboundMeta);
            var outputMeta = CorrelationAnalysis.OutboundMeta.GetReferencedAt(0);

            var outputDataObject = new CDataObject(CorrelationAnalysis.OutboundMeta.GetReferencedAt(0));

            AssignHtmlText();

            RaiseTaskCompleted(outputReferenced, false);

            void AssignHtmlText()
            {
                var htmlDataObject = new CDataObject(outputMeta.GetChildAt(index));

                htmlDataObject.SetValue(0, text);

                outputDataObject.Children[index].Add(htmlDataObject);

                outputReferenced.SetReferenced(outputDataObject, 0);
            }
        }

        /// <summary>
        /// Reads rows until Process returns null and feeds each one to the plots processor. The
        /// finally block closes the reader even if a plot call throws; only after that does the
        /// parameterless EndOfInput run.
        /// </summary>
        private void RunPlotsProcessor(DelimitedLayout delimitedLayout)
        {
            var source = new DelimitedReader(delimitedLayout, OutputFiles["OCA"], Context);
            source.Open();

            try
            {
                while (true)
                {
                    var obj = source.Process();

                    if (obj == null) break;

                    CorrelationAnalysisPlotsProcessor?.Process(obj);
                }
            }
            finally
            {
                source.Close();
            }

            CorrelationAnalysisPlotsProcessor?.EndOfInput();
        }

        /// <summary>
        /// Slot 0 always holds the correlation matrix. Slot 1 holds p-values for the three listed
        /// types, and slot 2 holds statistics for partial correlation or standard errors for
        /// heterogeneous correlation. For example, PartialCorrelation fills slot 0 from "OCA", slot
        /// 1 from "PVCA" and slot 2 from "SCA".
        /// </summary>
        private void AssignValuesToOutput()
        {
            var outputMeta = CorrelationAnalysis.OutboundMeta;
            var outputReferenced = Context.GetFromCacheOrCreate(outputMeta);

            var outputDataObject = new CDataObject(CorrelationAnalysis.OutboundMeta.GetReferencedAt(0));


            outputDataObject = GetChildrenObjects(outputDataObject, OutputFiles["OCA"], 0);

            if (CorrelationAnalysis.CorrelationType is CorrelationType.CorrelationSigValues or CorrelationType.PartialCorrelation or CorrelationType.HeterogenousCorrelation)
            {
                outputDataObject = GetChildrenObjects(outputDataObject, OutputFiles["PVCA"], 1);
            }

            if (CorrelationAnalysis.CorrelationType == CorrelationType.PartialCorrelation)
            {
                outputDataObject = GetChildrenObjects(outputDataObject, OutputFiles["SCA"], 2);
            }

            if (CorrelationAnalysis.CorrelationType == CorrelationType.HeterogenousCorrelation)
            {
                outputDataObject = GetChildrenObjects(outputDataObject, OutputFiles["SECA"], 2);
            }

            // The object is attached and completion raised once, after all applicable slots are
            // filled.
            outputReferenced.SetReferenced(outputDataObject, 0);

            RaiseTaskCompleted(outputReferenced, false);
        }


        /// <summary>
        /// Example: if included fields A and C are present and B is excluded, the columns are
        /// Variables, A, C, which matches the square matrix the script writes.
        /// </summary>
        private DelimitedLayout GetOutputLayoutHeaders(BaseLayout layout)
        {
            var outputLayoutMeta = new DelimitedLayout();

            outputLayoutMeta.AddField("Variables", DataType.String);

            foreach (RecordField columnHeader in layout.Meta.Elements)
            {
                if (columnHeader.IsIncluded)
                {
                    outputLayoutMeta.AddField(columnHeader.Name, DataType.Real);
                }
            }


            return outputLayoutMeta;
        }

        /// <summary>
        /// Each CSV row becomes one child under child slot index, with all of its columns rounded
        /// by the model's RoundToDecimals. A CSV with no rows adds nothing. The same object is
        /// returned, so callers can chain the calls.
        /// </summary>
        private CDataObject GetChildrenObjects(CDataObject outputRef, string path, int index)
        {
            var dt = DataTableExtensionMethods.ConvertCSVtoDataTable(path);

            var childMeta = CorrelationAnalysis.OutboundMeta.GetReferencedAt(0);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                var childDataObject = new CDataObject(childMeta.GetChildAt(index));

                var childValues = CorrelationAnalysis.RoundToDecimals(dt.Rows[i].ItemArray.SubArray(0, dt.Columns.Count));

                childDataObject.SetValues(childValues);

                outputRef.Children[index].Add(childDataObject);
            }

            return outputRef;
        }
    }
}
