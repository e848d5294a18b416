/*
 * Runs a linear regression step in a dataflow through an R executor. The base is given a temporary
 * CSV path as its input. Each record's dependent value must parse as a number. At end of input,
 * the R run writes its results to temporary files named in OutputFiles. In Output preview those
 * CSVs are loaded, rounded and placed into the outbound record's summary and diagnostics nodes. In
 * Visualize preview, test and train scatter plots with best-fit lines are streamed from their
 * files, then summary, residual-fitted and diagnostics processors render. Each graph is stored as
 * HTML text under the child index held in GraphMetaAccessor.
 */
using System.Data;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow
{
    internal class LinearRegressionTransformationProcessor : RScriptProcessor
    {
        /// <summary>
        /// The base receives a newly generated temporary CSV file name as its source input.
        /// </summary>
        public LinearRegressionTransformationProcessor(
            DataflowRuntimeContext context,
            DataflowItemDataLinearRegression linearRegressionModel
        )
            : base(
                context,
                linearRegressionModel,
                TempFileManager.GetTempFileName("Input", "csv")
            )
        {
            // Hooks a processor's graph and error events to this step's handlers before adding it
            // to the render list.
            void AddProcessor(IModelInfoProcessor processor)
            {
                ((IProvidesGraph)processor).OnGraphAssigned += LinearRegressionProcessorOnGraphAssigned;
                processor.UnhandledException += (_, info) => RaiseUnhandledException(info);

                ModelInfoProcessors.Add(processor);
            }
            // The R executor is built from the same model object whose settings this step reads.
            RExecuter = new LinearRegressionRExecuter(linearRegressionModel);
            LinearRegressionModel = linearRegressionModel;
            Context = context;

            // ModelInfoProcessors is assigned only here and only in Visualize preview; in Output
            // preview it stays null, hence the ?. on every use.
            if (LinearRegressionModel.previewType == StatsPreviewType.Visualize)
            {
                ModelInfoProcessors = new List<IModelInfoProcessor>();
                AddProcessor(new LinearRegressionModelInfoSummaryProcessor((DataflowRuntimeContext)Context, LinearRegressionModel, OutputFiles));

                AddProcessor(new LinearRegressionModelInfoResidualFittedProcessor((DataflowRuntimeContext)Context, LinearRegressionModel, OutputFiles));

                AddProcessor(new LinearRegressionModelInfoAdvancedDiagnosticsProcessor((DataflowRuntimeContext)Context, LinearRegressionModel, OutputFiles));
            }
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // The graph index restarts at 0 for each run, so the plot graphs go to the first
            // output child.
            GraphMetaAccessor = 0;

            // File names are regenerated on every initialize; the collection is cleared first so
            // each key is added anew for this run.
            OutputFiles.Clear();

            OutputFiles.Add("Output", TempFileManager.GetTempFileName("Output", "csv"));
            OutputFiles.Add("Summary", TempFileManager.GetTempFileName("Summary", "csv"));
            OutputFiles.Add("TempRDSModelPath", TempFileManager.GetTempFileName("TempRDSModelPath", "rds"));
            OutputFiles.Add("TestFilePath", TempFileManager.GetTempFileName("TestFilePath", "csv"));
            OutputFiles.Add("ValuesFilePath", TempFileManager.GetTempFileName("ValuesFilePath", "csv"));
            OutputFiles.Add("ScatterPlotPoints", TempFileManager.GetTempFileName("ScatterPlotPoints", "csv"));
            OutputFiles.Add("BestFitPoints", TempFileManager.GetTempFileName("BestFitPoints", "csv"));
            OutputFiles.Add("ScatterPlotPointsTest", TempFileManager.GetTempFileName("ScatterPlotPointsTest", "csv"));
            OutputFiles.Add("BestFitPointsTest", TempFileManager.GetTempFileName("BestFitPointsTest", "csv"));
            OutputFiles.Add("ANOVAResidualFilePath", TempFileManager.GetTempFileName("ANOVAResidualFilePath", "csv"));
            OutputFiles.Add("ANOVAResidualErrorFilePath", TempFileManager.GetTempFileName("ANOVAResidualErrorFilePath", "csv"));
            OutputFiles.Add("Coefficients", TempFileManager.GetTempFileName("Coefficients", "csv"));
            OutputFiles.Add("NoOfCoefficients", TempFileManager.GetTempFileName("NoOfCoefficients", "csv"));

            // The info processors initialize only after the file names for this run are in place.
            ModelInfoProcessors?.ForEach(x => x.Initialize());
        }

        private int GraphMetaAccessor { get; set; }

        private DataflowItemDataLinearRegression LinearRegressionModel { get; }

        private List<IModelInfoProcessor> ModelInfoProcessors { get; }

        private LinearRegressionPlotsProcessor LinearRegressionPlotsProcessor { get; set; }

        /// <summary>
        /// All temporary result files, the R model file among them, are listed for deletion.
        /// </summary>
        protected override IEnumerable<string> FilesToDelete => OutputFiles.Values.ToArray();

        protected override RecordObject PostProcessing(object[] obj, RecordObject processed)
        {
            try
            {
                // Only numeric text is accepted: "3.7" passes, while "True" or "abc" fail and
                // raise an error.
                bool isDependentVarName = double.TryParse(
                    obj[LinearRegressionModel.DependentVariableIndex].ToString(),
                    out _);

                if (!isDependentVarName)
                {
                    // This message text serves as a format string in the catch below, which
                    // inserts the model name; the FormatException travels as the inner exception.
                    throw new CPException(Localizable.Messages.DependentCannotBeString.Text, new FormatException());
                }
            }
            catch (Exception ex)
            {
                // Any exception from the check, this one included, is rewrapped with the model
                // name formatted into its message and the original inner exception kept.
                throw new CPException(string.Format(ex.Message, LinearRegressionModel.Name), ex.InnerException);
            }

            return processed;
        }

        public override void EndOfInput(
            FlowDocumentItemAction[] completedPrecedingActions,
            bool endOfInputComplete
        )
        {
            // A save path is optional, but when one is given it must validate as an .rds path, and
            // the message returned in p is prefixed with the model name.
            if (!string.IsNullOrEmpty(LinearRegressionModel.SaveModelPath.Path)
                && !LinearRegressionModel.SaveModelPath.UncPath.ValidatePath(out string p, "rds"))
            {
                throw new CPException($"{AnalyticsModel.Name}: {p}");
            }

            // Every key read here is added in OnInitialize, which therefore has to run before this
            // method.
            LinearRegressionRArguments rArguments = new()
            {
                SourceFilePath = SourceFilePath,
                DestinationFilePath = OutputFiles["Output"],
                SummaryFilePath = OutputFiles["Summary"],
                RDSModelFilePath = OutputFiles["TempRDSModelPath"],
                TestFilePath = OutputFiles["TestFilePath"],
                ValuesFilePath = OutputFiles["ValuesFilePath"],
                ScatterPlotFilePathTrain = OutputFiles["ScatterPlotPoints"],
                BestFitFilePathTrain = OutputFiles["BestFitPoints"],
                ScatterPlotFilePathTest = OutputFiles["ScatterPlotPointsTest"],
                BestFitFilePathTest = OutputFiles["BestFitPointsTest"],
                ANOVAResidualFilePath = OutputFiles["ANOVAResidualFilePath"],
                ANOVAResidualErrorFilePath = OutputFiles["ANOVAResidualErrorFilePath"],
                Coefficients = OutputFiles["Coefficients"],
                NoOfCoefficients = OutputFiles["NoOfCoefficients"]
            };

            EndOfInput(rArguments);

            LinearRegressionModel.NoOfObservations = RecordCount;

            // Output is assigned only when processing actually ran.
            if (ProcessInvoked) AssignOutput(completedPrecedingActions, endOfInputComplete);
        }

        protected override void AssignOutput(
            FlowDocumentItemAction[] completedPrecedingActions,
            bool endOfInputComplete
        )
        {
            if (LinearRegressionModel.previewType == StatsPreviewType.Output)
            {
                AssignValuesToOutput();
            }
            else if (LinearRegressionModel.previewType == StatsPreviewType.Visualize)
            {
                // Each entry is a title, then the scatter-points file, then the best-fit file;
                // test data is plotted first.
                new List<string[]>
                {
                    new[] { "Test Data", OutputFiles["ScatterPlotPointsTest"], OutputFiles["BestFitPointsTest"] },
                    new[] { "Train Data", OutputFiles["ScatterPlotPoints"], OutputFiles["BestFitPoints"] }
                }.ForEach(item =>
                {
                    DelimitedLayout delimitedLayout = GetOutputLayoutHeadersForPlots();
                    // A new plots processor per data set keeps test and train plots apart, and its
                    // events are wired before any rows are read.
                    LinearRegressionPlotsProcessor = new LinearRegressionPlotsProcessor((DataflowRuntimeContext)Context, LinearRegressionModel, delimitedLayout.Meta);
                    LinearRegressionPlotsProcessor.OnGraphAssigned += LinearRegressionProcessorOnGraphAssigned;
                    LinearRegressionPlotsProcessor.UnhandledException += (_, info) => RaiseUnhandledException(info);
                    LinearRegressionPlotsProcessor.ScatterLineProperties.Title = item[0];

                    RunPlotsProcessor(item[1..], delimitedLayout);

                    // The size flag is set after all points are read and before EndOfInput
                    // renders: 12,000 points mark the plot large, 9,999 do not.
                    if (LinearRegressionPlotsProcessor.ScatterLineProperties.DataSetCount >= 10000)
                    {
                        LinearRegressionPlotsProcessor.ScatterLineProperties.IsLarge = true;
                    }

                    LinearRegressionPlotsProcessor.EndOfInput(completedPrecedingActions, endOfInputComplete);
                });
                // Advanced once, after both plots, so graphs from the info processors rendered
                // next use the following child index.
                GraphMetaAccessor++;

                ModelInfoProcessors?.ForEach(x => x.Render(completedPrecedingActions, endOfInputComplete));
            }
        }

        /// <summary>
        /// Each graph goes under the child index current at the moment the event fires.
        /// </summary>
        private void LinearRegressionProcessorOnGraphAssigned(object sender, string e)
        {
            AssignGraphs(GraphMetaAccessor, e);
        }

        private void AssignGraphs(int index, string text)
        {
            // The output record comes from the context cache, and a new data object for the first
            // referenced node receives the graph before being set as referenced.
            RecordObject outputReferenced = Context.GetFromCacheOrCreate(LinearRegressionModel.OutboundMeta);
            var outputMeta = LinearRegressionModel.OutboundMeta.GetReferencedAt(0);
            CDataObject outputDataObject = new(
                LinearRegressionModel.OutboundMeta.GetReferencedAt(0));

            AssignHtmlText();

            // Task completion is raised once for every graph assigned.
            RaiseTaskCompleted(outputReferenced);

            void AssignHtmlText()
            {
                // The graph node is built from the meta child at index, which must exist among the
                // first referenced meta's children, and its first value holds the HTML text.
                CDataObject graphMeta = new(outputMeta.GetChildAt(index));
                graphMeta.SetValue(0, text);
                outputDataObject.Children[index].Add(graphMeta);
                outputReferenced.SetReferenced(outputDataObject);
            }
        }

        /// <summary>
        /// Each plots file is parsed into two real columns, Actual then Fitted, in this order.
        /// </summary>
        private DelimitedLayout GetOutputLayoutHeadersForPlots()
        {
            DelimitedLayout delimitedLayout = new DelimitedLayout();

            delimitedLayout.AddField(
                "Actual",
                DataType.Real);

            delimitedLayout.AddField(
                "Fitted",
                DataType.Real);
            return delimitedLayout;
        }

        private void RunPlotsProcessor(IReadOnlyList<string> files, DelimitedLayout delimitedLayout)
        {
            for (var i = 0; i < files.Count; i++)
            {
                var delimitedReader = new DelimitedReader(delimitedLayout, files[i], Context);

                delimitedReader.Open();

                // Only files after the first open a new embedded data block here; each file's
                // block is closed once its last row is written.
                if (i > 0)
                {
                    LinearRegressionPlotsProcessor?.HTMLWriter.Write(LinearRegressionPlotsProcessor.plotProvider.StartEmbedData());
                }

                try
                {
                    while (true)
                    {
                        var rec = delimitedReader.Process();
                        if (rec == null) break;

                        LinearRegressionPlotsProcessor?.Process(rec);
                    }

                    LinearRegressionPlotsProcessor?.HTMLWriter.Write(LinearRegressionPlotsProcessor.plotProvider.StopEmbedData());
                }
                finally
                {
                    delimitedReader.Close();
                }
            }
        }

        private void AssignValuesToOutput()
        {
            // The summary and output CSVs are always loaded; diagnostics start as two empty tables
            // that give way to the values and test tables when those files exist.
            var finalSummary = OutputFiles["Summary"].ConvertCSVtoDataTable();
            var dataTables = new List<DataTable> { OutputFiles["Output"].ConvertCSVtoDataTable() };
            var diagTables = new List<DataTable> { new DataTable(), new DataTable() };

            // If both files exist the list ends as [test, values]: values goes in at 0 and one
            // empty table drops out, then test goes in at 0 and the other drops out. With only the
            // values file it is [values, empty].
            AddTableToList(diagTables, OutputFiles["ValuesFilePath"]);
            AddTableToList(diagTables, OutputFiles["TestFilePath"]);

            var outboundMeta = LinearRegressionModel.OutboundMeta;
            var outputData = LinearRegressionModel.OutboundMeta.GetReferencedAt(0);
            var outputDiag = LinearRegressionModel.OutboundMeta.GetReferencedAt(1);

            RecordObject outputReferenced = Context.GetFromCacheOrCreate(outboundMeta);
            CDataObject outputRefSummary = AddSummaryData(finalSummary, outboundMeta);
            CDataObject outputRefDiagnostics = new CDataObject(LinearRegressionModel.OutboundMeta.GetReferencedAt(1));

            // Diagnostic tables fill the children of referenced node 1 in list order, and the
            // single output table fills child 0 of the summary object.
            PopulateOutputNode(diagTables, outputDiag, outputRefDiagnostics);
            PopulateOutputNode(dataTables, outputData, outputRefSummary);

            // The summary object is set at 0 and diagnostics at 1, matching the referenced metas
            // each was built from.
            outputReferenced.SetReferenced(outputRefSummary, 0);
            outputReferenced.SetReferenced(outputRefDiagnostics, 1);

            WriteSaveModelTrace();

            RaiseTaskCompleted(outputReferenced);
        }

        /// <summary>
        /// Only the summary's first row is used: its first column is skipped and the remaining
        /// values pass through RoundToDecimals before being set in order.
        /// </summary>
        private CDataObject AddSummaryData(DataTable summary, IMetaObject outputStatistics)
        {
            CDataObject outputRefSummary = new(outputStatistics.GetReferencedAt(0));
            var values = LinearRegressionModel.RoundToDecimals(summary.Rows[0].ItemArray[1..]);

            outputRefSummary.SetValues(values);
            return outputRefSummary;
        }

        private void PopulateOutputNode(
            List<DataTable> dataTables,
            IMetaObject outputDiagnostics,
            CDataObject outputRefDiagnostics)
        {
            // Table k fills child k: each row becomes one data object added to that child, so a
            // 5-row table adds 5 objects.
            var counter = 0;

            foreach (var item in dataTables)
            {
                foreach (DataRow row in item.Rows)
                {
                    CDataObject dataObject = new(outputDiagnostics.GetChildAt(counter));
                    var values = LinearRegressionModel.RoundToDecimals(row.ItemArray[..item.Columns.Count]);
                    dataObject.SetValues(values);

                    outputRefDiagnostics.Children[counter].Add(dataObject);
                }

                counter++;
            }
        }

        private void AddTableToList(List<DataTable> dataTables, string filePath)
        {
            // A missing file leaves the list unchanged.
            if (FilePath.FileExists(filePath))
            {
                dataTables.RemoveAt(1);
                dataTables.Insert(0, filePath.ConvertCSVtoDataTable());
            }
        }

        private void WriteSaveModelTrace()
        {
            // A trace line naming the save destination is written only when saving the model is
            // checked.
            if (LinearRegressionModel.SaveModelCheckBox)
            {
                TraceWriter.Write(
                    new TraceItem(
                        string.Format(Localizable.Messages.SaveModelDestination.Text, LinearRegressionModel.SaveModelPath.Path),
                        LinearRegressionModel.Name
                    )
                );
            }
        }
    }
}
