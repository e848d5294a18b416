/*
 * Runs an R pre-analytics testing step, then turns its result files into either tabular output or
 * HTML graphs on the step's outbound record. OnInitialize gives the six OutputFiles keys fresh
 * temp paths, and EndOfInput passes those paths to the R script. After the script has run,
 * AssignOutput branches on previewType. Output mode loads five result CSVs into child lists of one
 * record. FillOutput mode draws four plots in turn from the residual, VIF and source files, then
 * lets the model-info processors render. Every graph, whether from a plot or a model-info
 * processor, arrives through one handler that writes it into the child slot that GraphMetaAccessor
 * selects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow
{
	internal class PreAnalyticsTestingTransformationProcessor : RScriptProcessor
	{
		/// <summary>
		/// Child index that incoming graph HTML is written to. It is reset to 0 in OnInitialize and
		/// increased by one after the four plots in each FillOutput pass, so graphs raised before
		/// that increment go to one child and model-info renders after it go to the next.
		/// </summary>
		private int GraphMetaAccessor { get; set; }
		private DataflowItemDataPreAnalyticsTesting PreAnalyticsTesting { get; }
		/// <summary>
		/// Holds only the most recent plot processor. Each Plot method replaces it, and
		/// RunPlotsProcessor feeds records to whichever one is current.
		/// </summary>
		private PreAnalyticsTestingPlotsProcessor PreAnalyticsTestingPlots { get; set; }

		/// <summary>
		/// Every temp result path registered in OnInitialize is removed, so a key added there is
		/// cleaned up with no further change.
		/// </summary>
		protected override IEnumerable<string> FilesToDelete => OutputFiles.Values.ToArray();
		/// <summary>
		/// Null unless previewType is FillOutput, which is why every use goes through the
		/// null-conditional operator.
		/// </summary>
		private List<IModelInfoProcessor> ModelInfoProcessors { get; }

		public PreAnalyticsTestingTransformationProcessor(DataflowRuntimeContext context,DataflowItemDataPreAnalyticsTesting preAnalyticsTestingModel) : base(context, preAnalyticsTestingModel, TempFileManager.GetTempFileName("IDT"))
		{
			RExecuter = new PreAnalyticsTestingRExecuter(preAnalyticsTestingModel);
			PreAnalyticsTesting = preAnalyticsTestingModel;
			Context = context;
			
			// Model-info processors exist only in FillOutput mode; in every other mode the list
			// stays null.
			if (PreAnalyticsTesting.previewType == StatsPreviewType.FillOutput)
			{
				ModelInfoProcessors = new List<IModelInfoProcessor>();

				AddProcessor(new PreAnalyticsTestingModelInfoBpTest(context, PreAnalyticsTesting, OutputFiles));
				AddProcessor(new PreAnalyticsTestingModelInfoVifTest(context, PreAnalyticsTesting, OutputFiles));
				AddProcessor(new PreAnalyticsTestingModelInfoOutlierTest(context, PreAnalyticsTesting, OutputFiles));
				AddProcessor(new PreAnalyticsTestingModelInfoAndersonTest(context, PreAnalyticsTesting, OutputFiles));
			}
			
			void AddProcessor(IModelInfoProcessor processor)
			{
				// Routing through the shared handler places each model-info graph at the current
				// GraphMetaAccessor index, the same way as the plots.
				processor.OnGraphAssigned += PreAnalyticsTestingProcessorOnGraphAssigned;
				processor.UnhandledException += (_, info) => RaiseUnhandledException(info);
				ModelInfoProcessors?.Add(processor);
			}
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			GraphMetaAccessor = 0;
			
			// Clearing first lets the same six keys be added again on a re-initialization, each
			// with a new temp path.
			OutputFiles.Clear();
			OutputFiles.Add("ON",TempFileManager.GetTempFileName("ON"));
			OutputFiles.Add("OBPT",TempFileManager.GetTempFileName("OBPT"));
			OutputFiles.Add("OVIF",TempFileManager.GetTempFileName("OVIF"));
			OutputFiles.Add("OO",TempFileManager.GetTempFileName("OO"));
			OutputFiles.Add("ONT",TempFileManager.GetTempFileName("ONT"));
			OutputFiles.Add("RF", TempFileManager.GetTempFileName("RF"));

			// Model-info processors are initialized only after OutputFiles has been refilled; they
			// received this same OutputFiles object in the constructor.
			ModelInfoProcessors?.ForEach( x=> x.Initialize());
		}
		
		public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
		{
			// Each path is read by key from the entries set up in OnInitialize, so OnInitialize
			// must run before EndOfInput. RF receives the fitted and residual values that the
			// scatter plot reads later.
			var rArgs = new PreAnalyticsTestingRArguments
			{
				SourceFilePath = SourceFilePath,
				NormalityFilePath = OutputFiles["ON"],
				BPTestFilePath = OutputFiles["OBPT"],
				VIFFilePath = OutputFiles["OVIF"],
				OutlierFilePath = OutputFiles["OO"],
				AndersonFilePath = OutputFiles["ONT"],
				ResidualsFittedTestFile =  OutputFiles["RF"],
			};

			EndOfInput(rArgs);

			// Output is built only when the base run reports that the script was invoked;
			// otherwise no result file is read.
			if (ProcessInvoked)
			{
				AssignOutput(completedPrecedingActions, endOfInputComplete);
			}
		}
		
		protected override void AssignOutput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
		{
			// Output mode writes the test values as data and FillOutput mode draws graphs; any
			// other preview type produces nothing here.
			if (PreAnalyticsTesting.previewType == StatsPreviewType.Output)
			{
				AssignValuesToOutput();
				return;
			}

			if (PreAnalyticsTesting.previewType == StatsPreviewType.FillOutput)
			{
				// The four plots run in this fixed order. Each one overwrites the model's
				// PlotProperties before building its own plot processor from that model, so each
				// plot's properties must be set before its processor is constructed.
				PlotScatterGraph(completedPrecedingActions, endOfInputComplete);
				PlotCollinearityGraph(completedPrecedingActions, endOfInputComplete);
				PlotOutliersGraph(completedPrecedingActions, endOfInputComplete);
				PlotNormalityGraph(completedPrecedingActions, endOfInputComplete);

				// Moves the graph target to the next child, so model-info output rendered below is
				// kept apart from the four plots above.
				GraphMetaAccessor++;

				ModelInfoProcessors?.ForEach( x => x.Render(completedPrecedingActions, endOfInputComplete));
				
			}

		}

		private void PreAnalyticsTestingProcessorOnGraphAssigned(object sender, string e)
		{
			// Uses GraphMetaAccessor as it stands when the event fires, not as it stood when the
			// sending processor was created.
			AssignGraphs(GraphMetaAccessor, e);
		}

		private void AssignGraphs(int index, string text)
		{
			// Each call builds a fresh data object that holds only this one HTML field under child
			// index. It publishes that object as the referenced record at position 0 of the cached
			// output and raises completion, so earlier graphs are not carried along.
			var outputReferenced = Context.GetFromCacheOrCreate(PreAnalyticsTesting.OutboundMeta);
			var outputMeta = PreAnalyticsTesting.OutboundMeta.GetReferencedAt(0);

			var outputDataObject = new CDataObject(PreAnalyticsTesting.OutboundMeta.GetReferencedAt(0));

			AssignHtmlText();

			RaiseTaskCompleted(outputReferenced);
			
			void AssignHtmlText()
			{
				var htmlField = new CDataObject(outputMeta.GetChildAt(index));
				htmlField.SetValue(0, text);

				outputDataObject.Children[index].Add(htmlField);
				outputReferenced.SetReferenced(outputDataObject, 0);
			}
		}

		private void PlotScatterGraph(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
		{
			PreAnalyticsTesting.PlotProperties = new ScatterProperties
			{
				IncludeCategories = false,
				ShowTrendLine = false,
				XAxisIndex = 0,
				Title = "Heteroscedasticity",
				XAxisLabel = "Fitted Values",
				YAxisLabel = "Residual Values",
				IsGraphForAnalytics = true,
			};
			
			// The layout for RF comes from matching its path in GetOutputLayoutHeadersForPlots,
			// which gives two decimal columns: fitted, then residuals.
			var delimitedLayout = GetOutputLayoutHeadersForPlots(OutputFiles["RF"]);
			PreAnalyticsTestingPlots = new PreAnalyticsTestingPlotsProcessor((DataflowRuntimeContext)Context, PreAnalyticsTesting, delimitedLayout.Meta);
			PreAnalyticsTestingPlots.OnGraphAssigned += PreAnalyticsTestingProcessorOnGraphAssigned;
			PreAnalyticsTestingPlots.UnhandledException += (_, info) => RaiseUnhandledException(info);
			
			PreAnalyticsTestingPlots.plotHandler = new PlotHandlerScatter();
			
			RunPlotsProcessor(OutputFiles["RF"],delimitedLayout);

			PreAnalyticsTestingPlots.EndOfInput(completedPrecedingActions, endOfInputComplete);
			}
		private void PlotCollinearityGraph(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
		{
			PreAnalyticsTesting.PlotProperties = new BarProperties
			{
				Title = "Multicollinearity Detection",
				IsGraphForAnalytics = true,
				HorizontalBars = true,
				XAxisLabel = "Variance Inflation Factor",
				YAxisLabel = "Field",
				AggregateType = AggregateType.None
			};
			
			var delimitedLayout = GetOutputLayoutHeadersForPlots(OutputFiles["OVIF"]);
			PreAnalyticsTestingPlots = new PreAnalyticsTestingPlotsProcessor((DataflowRuntimeContext)Context, PreAnalyticsTesting, delimitedLayout.Meta);
			// The cast relies on PlotProperties having just been set to BarProperties above. The
			// bar handler also takes the plot processor's HTMLWriter, so it has to be created
			// after that processor.
			PreAnalyticsTestingPlots.plotHandler = new PlotHandlerBar((BarProperties) PreAnalyticsTesting.PlotProperties, PreAnalyticsTestingPlots.HTMLWriter);
			PreAnalyticsTestingPlots.OnGraphAssigned += PreAnalyticsTestingProcessorOnGraphAssigned;
			PreAnalyticsTestingPlots.UnhandledException += (_, info) => RaiseUnhandledException(info);

			RunPlotsProcessor(OutputFiles["OVIF"], delimitedLayout);
			
			PreAnalyticsTestingPlots.EndOfInput(completedPrecedingActions, endOfInputComplete);
		}

		private void PlotOutliersGraph(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
		{
			PreAnalyticsTesting.PlotProperties = new BoxProperties
			{
				Title = "Outlier Detection",
				IsGraphForAnalytics = true,
				FilterZoom = true,
				RecordCount = RecordCount,
				XAxisLabel = "Field",
				YAxisLabel = "Value"
			};

			// Both the outlier plot and the normality plot read the original source file, limited
			// to its included fields.
			var delimitedLayout = GetOutputLayoutHeadersForPlots(SourceFilePath);
			PreAnalyticsTestingPlots = new PreAnalyticsTestingPlotsProcessor((DataflowRuntimeContext)Context, PreAnalyticsTesting, delimitedLayout.Meta);
			PreAnalyticsTestingPlots.OnGraphAssigned+= PreAnalyticsTestingProcessorOnGraphAssigned;
			PreAnalyticsTestingPlots.UnhandledException += (_, info) => RaiseUnhandledException(info);
			PreAnalyticsTestingPlots.plotHandler = new PlotHandlerBox();
			
			RunPlotsProcessor(SourceFilePath, delimitedLayout);

			PreAnalyticsTestingPlots.EndOfInput(completedPrecedingActions, endOfInputComplete);
		}
		
		private void PlotNormalityGraph(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
		{
			PreAnalyticsTesting.PlotProperties = new HistogramProperties
			{
				plotType = PlotType.HistogramPreAnalytics,
				Title = "Normality Detection",
				IsGraphForAnalytics = true,
				DataType = PreAnalyticsTesting.IsContinuous ? MappedDataType.Continuous : MappedDataType.Discrete,
				NumberOfBins = PreAnalyticsTesting.NumberOfBins,
				isAutoBins = PreAnalyticsTesting.IsAutoBins,
				IsWidthDefined = PreAnalyticsTesting.IsWidthDefined,
				binningMethod = PreAnalyticsTesting.BinningMethod,
				Height = PreAnalyticsTesting.Height,
				IsCumulative = PreAnalyticsTesting.IsCumulative
			};

			var delimitedLayout = GetOutputLayoutHeadersForPlots(SourceFilePath);
			PreAnalyticsTestingPlots = new PreAnalyticsTestingPlotsProcessor((DataflowRuntimeContext)Context, PreAnalyticsTesting, delimitedLayout.Meta);
			PreAnalyticsTestingPlots.OnGraphAssigned+= PreAnalyticsTestingProcessorOnGraphAssigned;
			PreAnalyticsTestingPlots.UnhandledException += (_, info) => RaiseUnhandledException(info);
			PreAnalyticsTestingPlots.plotHandler = new PlotHandlerHistogramPreAnalytics();
			
			RunPlotsProcessor(SourceFilePath, delimitedLayout);
			
			PreAnalyticsTestingPlots.EndOfInput(completedPrecedingActions, endOfInputComplete);
		}

		private void AssignValuesToOutput()
		{
			// The order of these five tables decides which child each lands in: ON goes to child
			// 0, OBPT to 1, OVIF to 2, OO to 3 and ONT to 4. RF is not loaded here and is used
			// only for plotting.
			var dataTables = new List<System.Data.DataTable>
			{	
				DataTableExtensionMethods.ConvertCSVtoDataTable(OutputFiles["ON"]),
				DataTableExtensionMethods.ConvertCSVtoDataTable(OutputFiles["OBPT"]),
				DataTableExtensionMethods.ConvertCSVtoDataTable(OutputFiles["OVIF"]),
				DataTableExtensionMethods.ConvertCSVtoDataTable(OutputFiles["OO"]),
				DataTableExtensionMethods.ConvertCSVtoDataTable(OutputFiles["ONT"])
			};

			var mainMeta = PreAnalyticsTesting.OutboundMeta;
			var mainReferencedMeta = PreAnalyticsTesting.OutboundMeta.GetReferencedAt(0);
			
			var outputReferenced = Context.GetFromCacheOrCreate(mainMeta);
			var mainDataObject = new CDataObject(mainMeta.GetReferencedAt(0));
			
			int metaChildren = 0;

			foreach (var dataTable in dataTables)
			{
				foreach (System.Data.DataRow dataRow in dataTable.Rows)
				{
					var dataObject = new CDataObject(mainReferencedMeta.GetChildAt(metaChildren));

					// The model rounds each row's values before they are stored as one child
					// record.
					var roundValues = PreAnalyticsTesting.RoundToDecimals(dataRow.ItemArray);
					dataObject.SetValues(roundValues);
					
					mainDataObject.Children[metaChildren].Add(dataObject);
				}

				// The index advances once per table even when the table has no rows, so an empty
				// file leaves its child empty instead of shifting the later tables down.
				metaChildren++;
				outputReferenced.SetReferenced(mainDataObject, 0);
			}

			// Completion is raised once, after all five tables have been added.
			RaiseTaskCompleted(outputReferenced);
		}

		private void RunPlotsProcessor(string file, DelimitedLayout delimitedLayout)
		{
			// The loop stops when Process returns null. Closing in finally releases the reader
			// even if the plot processor throws on a record.
			var reader = new DelimitedReader(delimitedLayout, file, Context);
			reader.Open();
			try
			{
				while (true)
				{
					var sourceRecord = reader.Process();

					if (sourceRecord == null)
					{
						break;
					}

					PreAnalyticsTestingPlots?.Process(sourceRecord);
				}
			}
			finally
			{
				reader.Close();
			}
		}

		private DelimitedLayout GetOutputLayoutHeadersForPlots(string file)
		{
			// The layout is chosen by comparing the path string against the known files; any other
			// path gets null.
			if(file == OutputFiles["RF"])
				return GetResidualsFittedLayout();
			
			if (file == OutputFiles["OVIF"])
				return GetCollinearityLayout();
			
			if (file == SourceFilePath)
				return GetOutliersOrNormalityLayout();

			return null;
		}

		private DelimitedLayout GetResidualsFittedLayout()
		{
			var layout = new DelimitedLayout();
			layout.AddField("Fitted", DataType.Decimal);
			layout.AddField("Residuals", DataType.Decimal);
			
			return layout;
		}
		
		private DelimitedLayout GetCollinearityLayout()
		{
			var layout = new DelimitedLayout();
			layout.AddField("Field", DataType.String);
			layout.AddField("Variance Inflation Factor Test", DataType.Decimal);
			
			return layout;
		}

		private DelimitedLayout GetOutliersOrNormalityLayout()
		{
			var oldLayout = PreAnalyticsTesting.GetLayout(SourceFilePath);
			var layout = new DelimitedLayout();

			// Only the fields flagged IsIncluded in the source layout are kept, in their source
			// order.
			foreach (RecordField recordField in oldLayout.Meta.Elements)
			{
				if (recordField.IsIncluded)
					layout.AddField(recordField.Name, DataType.Any);
			}
			
			return layout;
		}
	}
}
