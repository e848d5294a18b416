/*
 * Draws a scatter plot of actual against fitted values for a generalized linear model as an HTML
 * page. The constructor installs ScatterWithLineProperties with X axis index 0 and a single "Data"
 * category, plus a scatter handler. Each Process call checks the raw values, preprocesses, embeds
 * the record, passes it to the handler and counts it. EndOfInput finishes the handler output,
 * options and closing code, closes the writer and stores the file path. AssignOutput wraps the
 * HTML into the outbound data object and notifies the parent if one was given.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.Dataflow;
using Selmerel.Visualization;
using System.Linq;

namespace Selmerel.Transfer.Dataflow
{
	internal class GeneralizedLinearModelPlotsTransformationProcessor : PlotProcessorBase
	{
		private RScriptProcessor ParentProcessor;
		private readonly DataflowItemDataGeneralizedLinearModel GeneralizedLinearModelView;
		public ScatterWithLineProperties ScatterLineProperties;
		public GeneralizedLinearModelPlotsTransformationProcessor
			(DataflowRuntimeContext context, DataflowItemDataGeneralizedLinearModel generalizedLinearModel, RScriptProcessor parentProcessor = null) : base (context, generalizedLinearModel)
		{
			ParentProcessor = parentProcessor;
			GeneralizedLinearModelView = generalizedLinearModel;
			Context = context;

			generalizedLinearModel.PlotProperties = new ScatterWithLineProperties();
			plotHandler = new PlotHandlerScatter();
			ScatterLineProperties = (ScatterWithLineProperties)generalizedLinearModel.PlotProperties;

			ScatterLineProperties.XAxisIndex = 0;
			ScatterLineProperties.Title = "";
			ScatterLineProperties.XAxisLabel = "Actual Values";
			ScatterLineProperties.YAxisLabel = "Fitted Values";
			// Cleared so that "Data" is the only category, whatever the properties constructor
			// added.
			ScatterLineProperties.CategoriesData.Clear();
			ScatterLineProperties.CategoriesData.Add("Data");

			plotProvider.plotPropertiesBase = ScatterLineProperties;
		}

		public void Process(RecordObject task)
		{
			ProcessInvoked = true;

			CheckRecordLimit();

			var processed = Processor.Process(task);

			var obj = processed.GetValues().ToArray();

			// Nulls and infinities are checked before PreProcessing, so a bad value fails even in
			// a record that would be dropped.
			CheckForNullsOrInfinity(obj);

			processed = PreProcessing(processed, out var shouldProcess);

			if (!shouldProcess)
			{
				return;
			}

			obj = processed.GetValues().ToArray();

			// The preprocessed values are embedded, matching the values the handler gets.
			HTMLWriter.Write(plotProvider.GetSingleDataRecord(obj));

			plotHandler.AssignProperties(obj, GeneralizedLinearModelView, HTMLWriter);

			// Counts only records that passed PreProcessing.
			plotProvider.plotPropertiesBase.DataSetCount++;
		}

		public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
		{
			// With no processed records, no HTML is finished and TempFilePath is left unchanged,
			// but the base end-of-input still runs.
			if (ProcessInvoked)
			{
				plotHandler.EndOfInputCalculation(GeneralizedLinearModelView, HTMLWriter);

				HTMLWriter.Write(plotProvider.SetRestofOptions());

				HTMLWriter.Write(plotProvider.SetClosingRenderCode());

				HTMLWriter.Close();

				GeneralizedLinearModelView.TempFilePath = HTMLFileName;
			}

			base.EndOfInput(completedPrecedingActions, endOfInputComplete);
		}

		protected override void AssignOutput()
		{
			var outboundMeta = GeneralizedLinearModelView.OutboundMeta;
			var outputReferenced = Context.GetFromCacheOrCreate(outboundMeta);
			var outputMeta = GeneralizedLinearModelView.OutboundMeta.GetReferencedAt(0);

			var outputDataObject = new CDataObject(outboundMeta.GetReferencedAt(0));

			void AssignHtmlText()
			{
				var htmlTextField = new CDataObject(outputMeta.GetChildAt(0));
				htmlTextField.SetValue(0, HTMLText.ToString());
				outputDataObject.Children[0].Add(htmlTextField);
				outputReferenced.SetReferenced(outputDataObject);
			}
			AssignHtmlText();
			ParentProcessor?.CallRaiseTaskCompleted(outputReferenced);
		}
	}
}
