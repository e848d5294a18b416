/*
 * Runs a decision-tree script on the step's input and publishes either summary tables or graphs.
 * The PostProcessing override checks the dependent-variable value of each object array it
 * receives, rejects blanks, and collects the distinct labels in LastColumnValues. EndOfInput
 * passes the seven temp paths set up in OnInitialize to the base script processor, records
 * RecordCount as NoOfObservations, and calls AssignOutput if the script ran. Output mode turns the
 * summary and test/train CSVs into two referenced objects. Visualize mode produces a
 * confusion-matrix heat map (classification with a test split only), a tree image, and model-info
 * panels, and GraphMetaAccessor picks the slot each graph text lands in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Localization;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow
{
    internal class DecisionTreeTransformationProcessor : PyScriptProcessor
    {
        public DecisionTreeTransformationProcessor(DataflowRuntimeContext context, DataflowItemDataDecisionTree decisionTreeModel)
            : base(context, decisionTreeModel, TempFileManager.GetTempFileName("Input"))
        {
            PyExecuter = new DecisionTreePyExecuter(decisionTreeModel);

            DecisionTreeModel = decisionTreeModel;
            Context = context;

            // Info processors are created only in Visualize mode; in any other mode
            // ModelInfoProcessors stays null and its uses go through ?.
            if (DecisionTreeModel.previewType == StatsPreviewType.Visualize)
            {
                ModelInfoProcessors = new List<IModelInfoProcessor>();

                AddProcessor(new DecisionTreeModelInfoSummary(context, DecisionTreeModel, OutputFiles));

                // Actual-versus-predicted and advanced info need a test split. With
                // SplitPercentage 0, only the summary processor is added.
                if (DecisionTreeModel.SplitPercentage > 0)
                {
                    AddProcessor(new DecisionTreeModelInfoActualAndPredicted(context, DecisionTreeModel, OutputFiles));
                    AddProcessor(new DecisionTreeModelInfoAdvanced(context, DecisionTreeModel, OutputFiles));
                }
            }

            // No null check is needed here, because this local function is called only inside the
            // Visualize branch where the list was just created.
            void AddProcessor(IModelInfoProcessor processor)
            {
                processor.OnGraphAssigned += DecisionTreeProcessorOnGraphAssigned;
                processor.UnhandledException += (_, info) => RaiseUnhandledException(info);
                ModelInfoProcessors.Add(processor);
            }
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            GraphMetaAccessor = 0;

            // Cleared so that a repeated initialize registers fresh paths instead of adding the
            // same seven keys again.
            OutputFiles.Clear();
            OutputFiles.Add("Output", TempFileManager.GetTempFileName("Output"));
            OutputFiles.Add("Summary", TempFileManager.GetTempFileName("Summary"));
            OutputFiles.Add("ConfusionMatrix", TempFileManager.GetTempFileName("ConfusionMatrix"));
            OutputFiles.Add("ClassificationReport", TempFileManager.GetTempFileName("ClassificationReport"));
            OutputFiles.Add("PredicationComparisn", TempFileManager.GetTempFileName("PredicationComparisn"));
            OutputFiles.Add("TestTrainAnalysis", TempFileManager.GetTempFileName("TestTrainAnalysis"));
            // The tree image gets a png extension and is added last, which matters for
            // FilesToDelete.
            OutputFiles.Add("TreeImageFile", TempFileManager.GetTempFileName("TreeImageFile", "png"));

            ModelInfoProcessors?.ForEach(x => x.Initialize());
        }

        private int GraphMetaAccessor { get; set; }

        private DataflowItemDataDecisionTree DecisionTreeModel { get; }

        private List<IModelInfoProcessor> ModelInfoProcessors { get; }

        private DecisionTreePlotsProcessor DecisionTreePlotsProcessor { get; set; }

        /// <summary>
        /// Returns all but one of the OutputFiles values: with the seven entries above, six paths
        /// are returned and the one left out is the last enumerated.
        /// </summary>
        protected override string[] FilesToDelete => OutputFiles.Values.Take(OutputFiles.Count - 1).ToArray();

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            var decisionTreeModelInfo = new DecisionTreePyArguments()
            {
                SourceFilePath = SourceFilePath,
                DestinationFilePath = OutputFiles["Output"],
                SummaryFilePath = OutputFiles["Summary"],
                ImageFilePath = OutputFiles["TreeImageFile"],
                ConfusionMatrixFilePath = OutputFiles["ConfusionMatrix"],
                ClassificationReportFilePath = OutputFiles["ClassificationReport"],
                PredictionComparisnFilePath = OutputFiles["PredicationComparisn"],
                TestTrainAnalysisFilePath = OutputFiles["TestTrainAnalysis"],
            };

            // The model holds the same image path the script is given, and the plots processor
            // later receives this model.
            DecisionTreeModel.TreePngPath = OutputFiles["TreeImageFile"];

            decisionTreeModelInfo.CreateArguments(DecisionTreeModel);

            base.EndOfInput(decisionTreeModelInfo);

            // Read after the base EndOfInput, so it reflects the records counted during that run.
            DecisionTreeModel.NoOfObservations = RecordCount;

            if (ProcessInvoked)
            {
                AssignOutput(completedPrecedingActions, endOfInputComplete);
            }
        }

        /// <summary>
        /// For example, labels "yes", "no", "yes" leave LastColumnValues as ["yes", "no"], keeping
        /// first-seen order. Any exception in the try block, including the blank-label one,
        /// surfaces as the same missing-label message naming the model. The processed record is
        /// returned unchanged.
        /// </summary>
        protected override RecordObject PostProcessing(object[] obj, RecordObject processed)
        {
            try
            {
                var lastColumnValue = obj[DecisionTreeModel.DependentVariableIndex].ToString();

                if (string.IsNullOrWhiteSpace(lastColumnValue))
                {
                    throw new CPException(string.Format(
                        Localizable.Messages.DecisonTreeLabelMissingValueError.Text, DecisionTreeModel.Name));
                }

                if (!DecisionTreeModel.LastColumnValues.Contains(lastColumnValue))
                {
                    DecisionTreeModel.LastColumnValues.Add(lastColumnValue);
                }
            }
            catch (Exception exception)
            {
                throw new CPException(string.Format(Localizable.Messages.DecisonTreeLabelMissingValueError.Text, DecisionTreeModel.Name), exception.InnerException);
            }

            return processed;
        }

        protected override void AssignOutput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            if (DecisionTreeModel.previewType == StatsPreviewType.Output)
            {
                AssignValuesToOutput();
            }

            if (DecisionTreeModel.previewType == StatsPreviewType.Visualize)
            {
                // The heat map needs predicted test labels, so regression models or runs without a
                // split go straight to the tree image.
                if (DecisionTreeModel.AlgorithmType == AlgorithmType.Classification &&
                    DecisionTreeModel.SplitPercentage > 0)
                {
                    // The confusion matrix is read with a "Variables" string column plus one
                    // string column per distinct label, in LastColumnValues order.
                    var delimitedLayout = OutputLayoutHeaders();

                    DecisionTreeModel.PlotProperties = new HeatMapProperties
                    {
                        Title = "Test Data",
                        Index = DecisionTreeModel.PositiveLabelIndex
                    };

                    // This processor is replaced below by a second one for the tree image, and the
                    // handlers are attached to each new instance.
                    DecisionTreePlotsProcessor = new DecisionTreePlotsProcessor((DataflowRuntimeContext)Context, DecisionTreeModel, delimitedLayout.Meta);

                    DecisionTreePlotsProcessor.OnGraphAssigned += DecisionTreeProcessorOnGraphAssigned;
                    DecisionTreePlotsProcessor.UnhandledException += (_, info) => RaiseUnhandledException(info);

                    RunPlotsProcessor(delimitedLayout);

                    DecisionTreePlotsProcessor?.EndOfInput(completedPrecedingActions, endOfInputComplete);
                }

                // PlotProperties on the model is overwritten so the next processor renders the
                // image instead of a heat map. That processor gets null layout meta because it
                // reads no rows.
                DecisionTreeModel.PlotProperties = new ImageFileDecisionTreeProperties { Title = "Train Data" };

                DecisionTreePlotsProcessor = new DecisionTreePlotsProcessor((DataflowRuntimeContext)Context, DecisionTreeModel, null);

                DecisionTreePlotsProcessor.OnGraphAssigned += DecisionTreeProcessorOnGraphAssigned;
                DecisionTreePlotsProcessor.UnhandledException += (_, info) => RaiseUnhandledException(info);

                RunImageProcessor();

                DecisionTreePlotsProcessor?.EndOfInput(completedPrecedingActions, endOfInputComplete);

                // The increment comes after both the heat map and the tree image, so both write
                // into slot 0 and the model-info panels rendered next write into slot 1.
                GraphMetaAccessor++;

                ModelInfoProcessors?.ForEach(x => x.Render(completedPrecedingActions, endOfInputComplete));
            }
        }

        private void DecisionTreeProcessorOnGraphAssigned(object sender, string e)
        {
            AssignGraphs(GraphMetaAccessor, e);
        }

        /// <summary>
        /// Each call wraps one graph's text in a fresh data object under child slot index, sets it
        /// as referenced item 0, and signals completion.
        /// </summary>
        private void AssignGraphs(int index, string text)
        {
            var outputReferenced = Context.GetFromCacheOrCreate(DecisionTreeModel.OutboundMeta);
            var outputMeta = DecisionTreeModel.OutboundMeta.GetReferencedAt(0);

            var outputDataObject = new CDataObject(DecisionTreeModel.OutboundMeta.GetReferencedAt(0));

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
        /// Reads the confusion-matrix rows until Process returns null. The finally block closes the
        /// reader even if a plot call throws, and the parameterless EndOfInput runs after the loop.
        /// </summary>
        private void RunPlotsProcessor(DelimitedLayout delimitedLayout)
        {
            var source = new DelimitedReader(delimitedLayout, OutputFiles["ConfusionMatrix"], Context);
            source.Open();

            try
            {
                while (true)
                {
                    var obj = source.Process();

                    if (obj == null) break;

                    DecisionTreePlotsProcessor?.Process(obj);
                }
            }
            finally
            {
                source.Close();
            }

            DecisionTreePlotsProcessor?.EndOfInput();
        }

        private void RunImageProcessor()
        {
            DecisionTreePlotsProcessor?.InvokeProcessor();
        }

        /// <summary>
        /// This needs at least one summary row and two test/train rows; fewer rows make the row
        /// indexing below throw. The summary values skip the first column, and both train and test
        /// rows drop the last column. Both rows go under child 0 of referenced item 1, train first
        /// and then test.
        /// </summary>
        private void AssignValuesToOutput()
        {
            var summaryDataTable = DataTableExtensionMethods.ConvertCSVtoDataTable(OutputFiles["Summary"]);
            var testTrainAnalysisDataTable = DataTableExtensionMethods.ConvertCSVtoDataTable(OutputFiles["TestTrainAnalysis"]);

            var outputMeta = DecisionTreeModel.OutboundMeta;

            var summaryMeta = DecisionTreeModel.OutboundMeta.GetReferencedAt(0);
            var testTrainAnalysisMeta = DecisionTreeModel.OutboundMeta.GetReferencedAt(1);

            RecordObject outputReferenced = Context.GetFromCacheOrCreate(outputMeta);

            var summaryDataObject = new CDataObject(summaryMeta);
            var testTrainAnalysisDataObject = new CDataObject(testTrainAnalysisMeta);

            //Achieved
            var achievedSummaryValues = DecisionTreeModel.RoundToDecimals(summaryDataTable.Rows[0].ItemArray.SubArray(1, summaryDataTable.Columns.Count - 1));
            var achievedSummaryChildObject = new CDataObject(summaryMeta.GetChildAt(0));
            achievedSummaryChildObject.SetValues(achievedSummaryValues);
            summaryDataObject.Children[0].Add(achievedSummaryChildObject);

            //Train
            var trainValues = DecisionTreeModel.RoundToDecimals(testTrainAnalysisDataTable.Rows[0].ItemArray.SubArray(0, testTrainAnalysisDataTable.Columns.Count - 1));
            var trainDataObject = new CDataObject(testTrainAnalysisMeta.GetChildAt(0));
            trainDataObject.SetValues(trainValues);
            testTrainAnalysisDataObject.Children[0].Add(trainDataObject);

            //Test
            var testValues = DecisionTreeModel.RoundToDecimals(testTrainAnalysisDataTable.Rows[1].ItemArray.SubArray(0, testTrainAnalysisDataTable.Columns.Count - 1));
            var testDataObject = new CDataObject(testTrainAnalysisMeta.GetChildAt(0));
            testDataObject.SetValues(testValues);
            testTrainAnalysisDataObject.Children[0].Add(testDataObject);

            outputReferenced.SetReferenced(summaryDataObject, 0);
            outputReferenced.SetReferenced(testTrainAnalysisDataObject, 1);

            // Only writes a trace line naming the saved-model destination.
            if (DecisionTreeModel.SaveModelCheckBox)
            {
                TraceWriter.Write(new TraceItem(string.Format(Localizable.Messages.SaveModelDestination.Text,
                        FilePath.ToClientTrace(Context.Host, DecisionTreeModel.SaveModelPath.Path)),
                    DecisionTreeModel.Name));
            }

            // Exports by copying the model's TempFilePath to the chosen UNC path.
            if (DecisionTreeModel.ExportTreeCheckBox)
            {
                SaveGraph(DecisionTreeModel.ExportTreePath.UncPath);
            }

            RaiseTaskCompleted(outputReferenced, false);
        }

        /// <summary>
        /// Column order follows the order in which PostProcessing first saw each label.
        /// </summary>
        private DelimitedLayout OutputLayoutHeaders()
        {
            var outputLayoutMeta = new DelimitedLayout();

            outputLayoutMeta.AddField("Variables", DataType.String);

            foreach (var header in DecisionTreeModel.LastColumnValues)
            {
                outputLayoutMeta.AddField(header, DataType.String);
            }

            return outputLayoutMeta;
        }

        /// <summary>
        /// If the temp file does not exist, nothing is copied and no trace is written.
        /// </summary>
        private void SaveGraph(string path)
        {
            if (File.Exists(DecisionTreeModel.TempFilePath))
            {
                try
                {
                    // Creates the target folder first, so the copy does not fail on a missing
                    // directory.
                    Directory.CreateDirectory(Path.GetDirectoryName(path) ?? String.Empty);
                    // Passing true overwrites an existing export at the same path.
                    File.Copy(DecisionTreeModel.TempFilePath, path, true);
                    TraceWriter.Write(new TraceItem(string.Format(Localizable.Messages.SavePlotDestination.Text, FilePath.ToClientTrace(Context.Host, path)), DecisionTreeModel.Name));
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }
    }
}
