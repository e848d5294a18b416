/*
 * Builds an HTML model-information report for a generalized linear model, written piece by piece
 * through HTMLWriter. Callers write a header with InitializeModelInfoSummary or
 * InitializeModelInfoTab, then tables, text and div wrappers. AddTable runs
 * InitializeProcessTable, ProcessTable and EndProcessTable in that required order, and each file
 * record becomes a row through Process. EndOfInput or EndModelInfoTab closes the body, HTML and
 * writer and stores the HTML file path on the item data. AssignOutput then hands the HTML text and
 * outbound metadata to the parent processor.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.DataTransfer.Dataflow;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow
{
	internal class GeneralizedLinearModelInfoTransformationProcessor : Selmerel.DataTransfer.Dataflow.ModelInfoProcessorBase
	{
		#region Variables
		/// <summary>
		/// Receives the finished HTML and outbound metadata in AssignOutput. When it is null,
		/// nothing is handed over.
		/// </summary>
		private ISupportsMultiGraphs ParentProcessor;
		private readonly DataflowItemDataGeneralizedLinearModel GLMItemData;
		#endregion

		#region Constructor

		public GeneralizedLinearModelInfoTransformationProcessor(DataflowRuntimeContext context,
		DataflowItemDataGeneralizedLinearModel glmItemData, ISupportsMultiGraphs parentProcessor) : base(context, glmItemData)
		{
			ParentProcessor = parentProcessor;
			GLMItemData = glmItemData;
			Context = context;
		}
		#endregion


		/// <summary>
		/// Writes five break points, then the float-right div fragment. ProcessTextual with
		/// alignRight set writes two end-div fragments after its text.
		/// </summary>
		public void AddTags()
		{
			HTMLWriter.Write(modelInfoRenderer.AddBreakPoint());
			HTMLWriter.Write(modelInfoRenderer.AddBreakPoint());
			HTMLWriter.Write(modelInfoRenderer.AddBreakPoint());
			HTMLWriter.Write(modelInfoRenderer.AddBreakPoint());
			HTMLWriter.Write(modelInfoRenderer.AddBreakPoint());
			HTMLWriter.Write(modelInfoRenderer.AddDivFloatRight());
		}

		public void ProcessTextual(RecordObject task, bool alignRight = false)
		{
			ProcessInvoked = true;

			CheckRecordLimit();

			var processed = Processor.Process(task);

			// Values are taken before PreProcessing. PreProcessing only decides whether anything
			// is written, so the text shows the unpreprocessed values.
			var obj = processed.GetValues().ToArray();

			processed = PreProcessing(processed, out var shouldProcess);

			if (!shouldProcess)
			{
				return;
			}

			HTMLWriter.Write(modelInfoRenderer.AddTextualInformationGLM(obj));

			if (alignRight)
			{
				HTMLWriter.Write(modelInfoRenderer.AddEndDivs());
				HTMLWriter.Write(modelInfoRenderer.AddEndDivs());
			}
		}


		public void Process(RecordObject task)
		{
			ProcessInvoked = true;

			CheckRecordLimit();

			var processed = Processor.Process(task);

			var obj = processed.GetValues().ToArray();
			// Rounding uses the item data's decimal setting and applies to the values read before
			// PreProcessing.
			obj = GLMItemData.RoundToDecimals(obj);

			processed = PreProcessing(processed, out var shouldProcess);

			if (!shouldProcess)
			{
				return;
			}

			HTMLWriter.Write(modelInfoRenderer.TableRowStartTag());

			for (int x = 0; x < obj.Length; x++)
			{
				// A null value still produces an empty cell, so every later value keeps its column
				// position.
				if (obj[x] == null)
					HTMLWriter.Write(modelInfoRenderer.AddTableEmptyCell());
				else HTMLWriter.Write(modelInfoRenderer.AddTableElement(obj[x].ToString()));
			}

			HTMLWriter.Write(modelInfoRenderer.TableRowEndTag());
		}

		public void AddTable(DelimitedLayout dLayout, string tableTitle, string filePath)
		{
			InitializeProcessTable(dLayout, tableTitle);
			ProcessTable(dLayout, filePath);
			EndProcessTable();
		}

		/// <summary>
		/// Writes the title, opens the table and writes one header cell per included field.
		/// EndProcessTable must close the table afterwards.
		/// </summary>
		public void InitializeProcessTable(DelimitedLayout dLayout, string tableTitle)

		{
			HTMLWriter.Write(modelInfoRenderer.AddTitle(tableTitle));

			HTMLWriter.Write(modelInfoRenderer.StartTableTag());

			foreach (BaseField item in dLayout.Fields)
			{
				if (item.IsIncluded)
				{
					HTMLWriter.Write(modelInfoRenderer.SetColumnFields(item.Name));
				}
			}
		}

		public void ProcessTable(DelimitedLayout DLayout, string filePath)
		{
			var reader = new DelimitedReader(DLayout, filePath, Context);
			reader.Open();

			// The flag never changes, so the loop ends only when the reader returns null.
			bool hasMoreInformation = true;

			while (hasMoreInformation)
			{
				RecordObject processedRecord = reader.Process();

				if (processedRecord is null)
				{
					break;
				}

				Process(processedRecord);
			}
			reader.Close();
		}

		public void EndProcessTable()
		{
			HTMLWriter.Write(modelInfoRenderer.EndTableTag());
		}
		public void AddDiv()
		{
			HTMLWriter.Write(modelInfoRenderer.AddDivs());
		}

		public void AddEndDiv()
		{
			HTMLWriter.Write(modelInfoRenderer.AddEndDivs());
		}

		public void InitializeModelInfoSummary()
		{
			// Included fields that are not dependent are counted as the model's independent
			// variables in the summary.
			var listOfIncludedIndependentField = GLMItemData.Layout.Fields.Cast<BaseField>().Where(field => field.IsIncluded && !field.IsDependent);

			HTMLWriter.Write(modelInfoRenderer.InitializeSetColumnFields("Generalized Linear Model"));
			HTMLWriter.Write(modelInfoRenderer.TextualInformationGLM(GLMItemData.DependentVariableName, GLMItemData.FamilyParameter.ToString(), GLMItemData.ModelParam.ToString(), listOfIncludedIndependentField.Count(), GLMItemData.NoOfObservations));
		}

		/// <summary>
		/// The writer is closed here, and its file path is stored before the base end-of-input
		/// runs.
		/// </summary>
		public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
		{
			HTMLWriter.Write(modelInfoRenderer.EndBodyTag());
			HTMLWriter.Write(modelInfoRenderer.EndHTMLTag());
			HTMLWriter.Close();
			GLMItemData.TempFilePath = HTMLFileName;
			base.EndOfInput(completedPrecedingActions, endOfInputComplete);
		}

		public void InitializeModelInfoTab()
		{
			HTMLWriter.Write(modelInfoRenderer.InitializeSetColumnFields("Generalized Linear Model"));
		}

		/// <summary>
		/// Performs the same closing steps as EndOfInput but does not call the base EndOfInput.
		/// </summary>
		public void EndModelInfoTab()
		{
			HTMLWriter.Write(modelInfoRenderer.EndBodyTag());
			HTMLWriter.Write(modelInfoRenderer.EndHTMLTag());
			HTMLWriter.Close();
			GLMItemData.TempFilePath = HTMLFileName;
		}


		protected override void AssignOutput()
		{
			if (ParentProcessor != null)
			{
				ParentProcessor.OutboundMeta = GLMItemData.OutboundMeta;
				// When Graphs is null, only the metadata is copied.
				ParentProcessor.Graphs?.Add(HTMLText.ToString());
			}
		}
	}
}
