/*
 * Runs a generalized linear model through an R script and turns the CSV files it writes into
 * dataflow output. The transformation processor rejects records whose dependent value is not
 * numeric. At end of input it checks the save path and passes the base EndOfInput a set of temp
 * paths registered in OnInitialize. Then, by preview type, it either loads result tables into
 * statistics and diagnostics objects or renders plots and model info graphs. All graph HTML comes
 * back through GLMProcessorOnGraphAssigned and is stored under the child index in
 * GraphMetaAccessor. OutputFiles is the shared state: its keys link R arguments, result readers
 * and plot readers, and every path in it is handed back for deletion.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Edi;
using Selmerel.Oql;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow
{
	/// <summary>
	/// Shared by GLM processors: keeps the output-file map and turns R result CSVs and HTML graph
	/// text into children of the model's outbound data object.
	/// </summary>
	internal class GeneralizedLinearModelProcessorBase : RScriptProcessor, IChecksForSameValues
	{
		public bool SameValues { get; set; } = true;

		public bool AllZeros { get; set; } = true;

		/// <summary>
		/// The base receives a fresh temp csv name with the IQO prefix; the R executer is built
		/// from the same model item.
		/// </summary>
		protected GeneralizedLinearModelProcessorBase(DataflowRuntimeContext context, DataflowItemDataGeneralizedLinearModel generalizedLinearModel)
			: base(context, generalizedLinearModel, TempFileManager.GetTempFileName("IQO", "csv"))
		{
			RExecuter = new GeneralizedLinearModelRExecuter(generalizedLinearModel);
			GeneralizedLinearModel = generalizedLinearModel;
			Context = context;
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			// Resetting to 0 makes a new run store its first graphs at child 0 again.
			GraphMetaAccessor = 0;
			// Clearing and refilling in place keeps this same OutputFiles object, so the model
			// info processors given it in the constructor see the new paths.
			OutputFiles.Clear();
			OutputFiles.Add("OQO", TempFileManager.GetTempFileName("OQO", "csv"));
			OutputFiles.Add("SQO", TempFileManager.GetTempFileName("SQO", "csv"));
			OutputFiles.Add("TQO", TempFileManager.GetTempFileName("TQO", "csv"));
			OutputFiles.Add("TQO1", TempFileManager.GetTempFileName("TQO1", "csv"));
			OutputFiles.Add("TQO2", TempFileManager.GetTempFileName("TQO2", "csv"));
			OutputFiles.Add("Model_Path", TempFileManager.GetTempFileName("Model_Path", "rds"));
			OutputFiles.Add("ScatterPlotPoints", TempFileManager.GetTempFileName("ScatterPlotPoints", "csv"));
			OutputFiles.Add("ScatterPlotPointsTest", TempFileManager.GetTempFileName("ScatterPlotPointsTest", "csv"));
			OutputFiles.Add("BestFitPoints", TempFileManager.GetTempFileName("BestFitPoints", "csv"));
			OutputFiles.Add("BestFitPointsTest", TempFileManager.GetTempFileName("BestFitPointsTest", "csv"));
			OutputFiles.Add("VIS", TempFileManager.GetTempFileName("VIS", "csv"));
			OutputFiles.Add("VISTEST", TempFileManager.GetTempFileName("VISTEST", "csv"));
			OutputFiles.Add("ANOVAResidualFilePath", TempFileManager.GetTempFileName("ANOVAResidualFilePath", "csv"));
			OutputFiles.Add("Coefficients", TempFileManager.GetTempFileName("Coefficients", "csv"));
			OutputFiles.Add("TestTrainAnalysis", TempFileManager.GetTempFileName("TestTrainAnalysis", "csv"));
			OutputFiles.Add("NoOfCoefficients", TempFileManager.GetTempFileName("NoOfCoefficients", "csv"));
		}

		/// <summary>
		/// Child index of the graph output that incoming HTML text is stored under.
		/// </summary>
		protected int GraphMetaAccessor { get; set; }

		protected DataflowItemDataGeneralizedLinearModel GeneralizedLinearModel { get; }

		/// <summary>
		/// Stays null unless the preview type is Visualize.
		/// </summary>
		protected List<IModelInfoProcessor> ModelInfoProcessors { get; set; }

		/// <summary>
		/// ToArray takes a snapshot of every registered path, the rds model file included.
		/// </summary>
		protected override IEnumerable<string> FilesToDelete => OutputFiles.Values.ToArray();

		public object PreviousValue { get; set; }

		protected void GLMProcessorOnGraphAssigned(object sender, string e)
		{
			// Uses the index current when the event fires, not when the sub-processor was created.
			AssignGraphs(GraphMetaAccessor, e);
		}

		private void AssignGraphs(int index, string text)
		{
			// The referenced output comes from the context cache, but the object placed in slot 0
			// is built fresh on each call, so it holds only this one text entry.
			var outputReferenced = Context.GetFromCacheOrCreate(GeneralizedLinearModel.OutboundMeta);
			var outputMeta = GeneralizedLinearModel.OutboundMeta.GetReferencedAt(0);
			var outputDataObject = new CDataObject(GeneralizedLinearModel.OutboundMeta.GetReferencedAt(0));

			void AssignHtmlText()
			{
				var obj = new CDataObject(outputMeta.GetChildAt(index));
				obj.SetValue(0, text);
				outputDataObject.Children[index].Add(obj);
				outputReferenced.SetReferenced(outputDataObject, 0);
			}

			AssignHtmlText();
			// Completion is raised once per graph, so each graph is delivered on its own.
			RaiseTaskCompleted(outputReferenced);
		}

		private CDataObject AddSummaryData(DataTable summary, IMetaObject outputStatistics)
		{
			var summaryObject = new CDataObject(outputStatistics.GetReferencedAt(0));

			// Only the first summary row is used, sliced from index 1, and rounded by the model's
			// RoundToDecimals.
			var summaryValues = GeneralizedLinearModel.RoundToDecimals(summary.Rows[0].ItemArray.SubArray(1, summary.Columns.Count - 1));

			summaryObject.SetValues(summaryValues);
			return summaryObject;
		}

		private void PopulateOutputNode(List<DataTable> dataTables, IMetaObject outputDiagnostics, CDataObject outputRefDiagnostics)
		{
			var tableNumber = 0;
			foreach (var dataTable in dataTables)
			{
				foreach (DataRow row in dataTable.Rows)
				{
					// Each row becomes one child under child meta tableNumber; for example, two
					// rows in the third table add two entries to Children[2].
					var col = new CDataObject(outputDiagnostics.GetChildAt(tableNumber));
					var colValues = GeneralizedLinearModel.RoundToDecimals(row.ItemArray.SubArray(0, dataTable.Columns.Count - 1));
					col.SetValues(colValues);
					outputRefDiagnostics.Children[tableNumber].Add(col);
				}

				// The index advances even for an empty table, so each table keeps a fixed child
				// position.
				tableNumber++;
			}
		}

		private void AddTableToList(List<DataTable> dataTables, string filePath)
		{
			if (FilePath.FileExists(filePath))
			{
				// The list always starts with four empty tables; each found file drops the last
				// entry and is put in front, so the list stays at four and files added later
				// end up earlier. With all four files present the order is TQO1, TQO2,
				// TestTrainAnalysis, TQO; each missing file leaves one empty table at the end.
				dataTables.RemoveAt(dataTables.Count - 1);
				dataTables.Insert(0, filePath.ConvertCSVtoDataTable());
			}
		}

		protected void AssignValuesToOutput()
		{
			// SQO and OQO are read without an existence check, unlike the four diagnostics files,
			// which may be absent.
			var summary = OutputFiles["SQO"].ConvertCSVtoDataTable();
			var dataTables = new List<DataTable> { OutputFiles["OQO"].ConvertCSVtoDataTable() };
			var tables = new List<DataTable> { new (), new (), new (), new () };

			AddTableToList(tables, OutputFiles["TQO"]);
			AddTableToList(tables, OutputFiles["TestTrainAnalysis"]);
			AddTableToList(tables, OutputFiles["TQO2"]);
			AddTableToList(tables, OutputFiles["TQO1"]);

			var outputMeta = GeneralizedLinearModel.OutboundMeta;
			var outputStatistics = GeneralizedLinearModel.OutboundMeta.GetReferencedAt(0);
			var outputDiagnostics = GeneralizedLinearModel.OutboundMeta.GetReferencedAt(1);
			var outputReferenced = Context.GetFromCacheOrCreate(outputMeta);

			// outputMeta's first referenced meta is the statistics meta, the same one held in
			// outputStatistics.
			var outputRefStatistics = AddSummaryData(summary, outputMeta);
			var outputRefDiagnostics = new CDataObject(outputMeta.GetReferencedAt(1));

			PopulateOutputNode(tables, outputDiagnostics, outputRefDiagnostics);
			// The OQO rows are added as child 0 of the statistics object, alongside the summary
			// values.
			PopulateOutputNode(dataTables, outputStatistics, outputRefStatistics);

			outputReferenced.SetReferenced(outputRefStatistics, 0);
			outputReferenced.SetReferenced(outputRefDiagnostics, 1);
			// The save-model trace is written before completion is raised.
			WriteSaveModelTrace();
			RaiseTaskCompleted(outputReferenced);
		}

		private void WriteSaveModelTrace()
		{
			if (GeneralizedLinearModel.SaveModelCheckBox)
			{
				var message = string.Format(Localization.Localizable.Messages.SaveModelDestination.Text, GeneralizedLinearModel.SaveModelPath.Path);
				var item = new TraceItem(message, GeneralizedLinearModel.Name);
				TraceWriter.Write(item);
			}
		}
	}

	/// <summary>
	/// Validates each input record, runs the R model at end of input and routes its results to
	/// tables or graphs.
	/// </summary>
	internal class GeneralizedLinearModelTransformationProcessor : GeneralizedLinearModelProcessorBase
	{
		public GeneralizedLinearModelTransformationProcessor(DataflowRuntimeContext context, DataflowItemDataGeneralizedLinearModel generalizedLinearModel)
			: base(context, generalizedLinearModel)
		{
			void AddProcessor(IModelInfoProcessor processor)
			{
				processor.OnGraphAssigned += GLMProcessorOnGraphAssigned;
				processor.UnhandledException += (_, info) => RaiseUnhandledException(info);
				ModelInfoProcessors.Add(processor);
			}

			// Only Visualize builds info processors, so ModelInfoProcessors is null otherwise.
			if (GeneralizedLinearModel.previewType == StatsPreviewType.Visualize)
			{
				ModelInfoProcessors = new List<IModelInfoProcessor>();
				AddProcessor(new GeneralizedLinearModelInfoSummary((DataflowRuntimeContext)Context, GeneralizedLinearModel, OutputFiles));
				AddProcessor(new GeneralizedLinearModelInfoResidualsAndFitted((DataflowRuntimeContext)Context, GeneralizedLinearModel, OutputFiles));
				AddProcessor(new GeneralizedLinearModelInfoAdvancedDiagnostics((DataflowRuntimeContext)Context, GeneralizedLinearModel, OutputFiles));
			}
		}

		private GeneralizedLinearModelPlotsProcessor GeneralizedLinearModelPlotsProcessor { get; set; }

		protected override RecordObject PostProcessing(object[] obj, RecordObject processed)
		{
			try
			{
				// The dependent column must parse as a double: "12.5" passes, while "abc" stops
				// the run with a message naming the model.
				if (!double.TryParse(obj[GeneralizedLinearModel.DependentVariableIndex].ToString(), out _))
				{
					throw new CPException(string.Format(Localization.Localizable.Messages.DependentCannotBeString.Text, GeneralizedLinearModel.Name));
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}

			return processed;
		}

		public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
		{
			var generalizedLinearModel = (DataflowItemDataGeneralizedLinearModel)AnalyticsModel;

			// The path is checked only when one is given, and the check expects an rds extension.
			if (!string.IsNullOrEmpty(generalizedLinearModel.SaveModelPath.Path) && !generalizedLinearModel.SaveModelPath.UncPath.ValidatePath(out var message, "rds"))
			{
				throw new CPException($"{AnalyticsModel.Name}: {message}");
			}

			GeneralizedLinearModelRArguments linearArguments = new ()
			{
				SourceFilePath = SourceFilePath,
				DestinationFilePath = OutputFiles["OQO"],
				SummaryFilePath = OutputFiles["SQO"],
				TestFilePath = OutputFiles["TQO"],
				TestFilePath1 = OutputFiles["TQO1"],
				TestFilePath2 = OutputFiles["TQO2"],
				TestTrainAnalysis = OutputFiles["TestTrainAnalysis"],
				RDSModelTempFilePath = OutputFiles["Model_Path"],
				ScatterPlotFilePathTrain = OutputFiles["ScatterPlotPoints"],
				ScatterPlotFilePathTest = OutputFiles["ScatterPlotPointsTest"],
				BestFitFilePathTest = OutputFiles["BestFitPointsTest"],
				BestFitFilePathTrain = OutputFiles["BestFitPoints"],
				ANOVAResidualFilePath = OutputFiles["ANOVAResidualFilePath"],
				Coefficients = OutputFiles["Coefficients"],
				NoOfCoefficients = OutputFiles["NoOfCoefficients"]
			};
			// Each argument takes its path from the OutputFiles entry registered under the
			// matching key in OnInitialize.
			EndOfInput(linearArguments);

			// RecordCount is read after the run and stored as the model's observation count.
			GeneralizedLinearModel.NoOfObservations = RecordCount;

			// Output is assigned only when ProcessInvoked is set.
			if (ProcessInvoked)
			{
				AssignOutput(completedPrecedingActions, endOfInputComplete);
			}
		}

		protected override void AssignOutput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
		{
			// Output mode fills tables and returns; preview types other than Output and Visualize
			// assign nothing here.
			if (GeneralizedLinearModel.previewType == StatsPreviewType.Output)
			{
				AssignValuesToOutput();
				return;
			}

			if (GeneralizedLinearModel.previewType == StatsPreviewType.Visualize)
			{
				RunPlotsProcessor(completedPrecedingActions, endOfInputComplete);
				// Graphs raised during the plots run go to child 0; graphs raised by the info
				// processors after this increment go to child 1.
				GraphMetaAccessor++;
				ModelInfoProcessors?.ForEach(x => x.Render(completedPrecedingActions, endOfInputComplete));
			}
		}

		private void RunPlotsProcessor(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
		{
			// will be run for test data and train data respectively
			List<string[]> plotFiles =
			[
				["Test Data", OutputFiles["ScatterPlotPointsTest"], OutputFiles["BestFitPointsTest"]],
				["Train Data", OutputFiles["ScatterPlotPoints"], OutputFiles["BestFitPoints"]]
			];

			// Test data runs first, then train; the property is replaced each time, so it ends up
			// holding the train processor.
			foreach (var file in plotFiles)
			{
				var outputLayoutHeaders = GetOutputLayoutHeaders();
				GeneralizedLinearModelPlotsProcessor = new GeneralizedLinearModelPlotsProcessor((DataflowRuntimeContext)Context, GeneralizedLinearModel, outputLayoutHeaders.Meta);
				GeneralizedLinearModelPlotsProcessor.OnGraphAssigned += GLMProcessorOnGraphAssigned;
				GeneralizedLinearModelPlotsProcessor.UnhandledException += (_, info) => RaiseUnhandledException(info);
				GeneralizedLinearModelPlotsProcessor.ScatterLineProperties.Title = file[0];

				// file[1..] drops the title and passes the scatter file and then the best-fit
				// file.
				RunPlotsProcessor(file[1..], outputLayoutHeaders);
				GeneralizedLinearModelPlotsProcessor?.EndOfInput(completedPrecedingActions, endOfInputComplete);
			}

		}

		private DelimitedLayout GetOutputLayoutHeaders()
		{
			DelimitedLayout delimitedLayout = new DelimitedLayout();
			// Both scatter and best-fit files are read with this two-column real layout.
			delimitedLayout.AddField("Actual", DataType.Real);
			delimitedLayout.AddField("Fitted", DataType.Real);
			return delimitedLayout;
		}

		private void RunPlotsProcessor(IReadOnlyList<string> files, DelimitedLayout delimitedLayout)
		{
			for (int i = 0; i < files.Count; i++)
			{
				var reader = new DelimitedReader(delimitedLayout, files[i], Context);
				reader.Open();

				// Only the second and later files get a StartEmbedData here, so for scatter then
				// best-fit the order is scatter records, stop, start, best-fit records, stop.
				if (i > 0)
				{
					GeneralizedLinearModelPlotsProcessor?.HTMLWriter.Write(GeneralizedLinearModelPlotsProcessor.plotProvider.StartEmbedData());
				}

				// The loop ends when Process returns null.
				while (reader.Process() is { } record)
				{
					GeneralizedLinearModelPlotsProcessor?.Process(record);
                }

				// StopEmbedData is written after every file, the first one included.
				GeneralizedLinearModelPlotsProcessor?.HTMLWriter.Write(GeneralizedLinearModelPlotsProcessor.plotProvider.StopEmbedData());
				reader.Close();
            }
        }
    }
}
