/*
 * Renders a heatmap for logistic regression, with actual labels on the X axis and predicted labels
 * on the Y axis, plus slider data. The constructor installs heatmap-with-slider properties on the
 * model and a logistic-regression heatmap handler. Process is called per record with its index: it
 * collects axis categories and slider values and feeds selected records to the handler. EndOfInput
 * sets the color range, writes the handler output, slider array, axes and closing code, and stores
 * the HTML path. AssignOutput wraps the HTML in the outbound data object and notifies the parent
 * if one was given.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.Dataflow;
using Selmerel.Visualization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer.Dataflow
{
	//Process Class for ploting heatmap for logistic regression
	internal class GeneralizedLinearModelLogisticRegressionPlotsTransformationProcessor : PlotProcessorBase
	{
		private RScriptProcessor ParentProcessor;
		private readonly DataflowItemDataGeneralizedLinearModel GeneralizedLinearModelView;
		public HeatMapWithSliderProperties HeatMapProperties;
		/// <summary>
		/// Labels for both axes, taken from the first value of the first two records that pass
		/// PreProcessing.
		/// </summary>
		List<string> categories;
		/// <summary>
		/// Slider values from column 3 of the records sent to the handler. Only distinct values are
		/// kept at end of input.
		/// </summary>
		List<decimal> data;
		public GeneralizedLinearModelLogisticRegressionPlotsTransformationProcessor
			(DataflowRuntimeContext context, DataflowItemDataGeneralizedLinearModel generalizedLinearModel, RScriptProcessor parentProcessor = null) : base(context, generalizedLinearModel)
		{
			categories = new List<string>();
			data = new List<decimal>();
			ParentProcessor = parentProcessor;
			GeneralizedLinearModelView = generalizedLinearModel;
			Context = context;


			// A fresh properties object is set on the model, read back as
			// HeatMapWithSliderProperties and shared with the plot provider.
			generalizedLinearModel.PlotProperties = new HeatMapWithSliderProperties();
			plotHandler = new PlotHandlerHeatMapLogisticRegression();
			HeatMapProperties = (HeatMapWithSliderProperties)generalizedLinearModel.PlotProperties;

			HeatMapProperties.Title = "";
			HeatMapProperties.XAxisLabel = "Actual Labels";
			HeatMapProperties.YAxisLabel = "Predicted Labels";
			HeatMapProperties.HasXLabels = false;
			HeatMapProperties.HasYLabels = false;
			HeatMapProperties.IsGLM = true;
			plotProvider.plotPropertiesBase = HeatMapProperties;
		}

		public void Process(RecordObject task, int i)
		{
			ProcessInvoked = true;

			CheckRecordLimit();

			var processed = Processor.Process(task);

			var obj = processed.GetValues().ToArray();

			// Nulls and infinities are checked on the raw values, before PreProcessing can drop
			// the record.
			CheckForNullsOrInfinity(obj);

			processed = PreProcessing(processed, out var shouldProcess);

			if (!shouldProcess)
			{
				return;
			}

			obj = processed.GetValues().ToArray();

			if (categories.Count < 2)
			{
				categories.Add(obj[0].ToString());
			}
			// Indices divisible by five are skipped for both data and handler but still counted in
			// DataSetCount. For example, i = 0 to 9 sends only i = 1 to 4 and 6 to 9.
			if (i % 5 != 0)
			{
				data.Add(Convert.ToDecimal(obj[3]));
				plotHandler.AssignProperties(obj, GeneralizedLinearModelView, HTMLWriter);
			}

			plotProvider.plotPropertiesBase.DataSetCount++;
		}

		public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
		{
			if (ProcessInvoked)
			{
				// Min and Max over Values set the color range. LINQ's Min and Max throw if Values
				// is empty.
				HeatMapProperties.Min = HeatMapProperties.Values.Min();
				HeatMapProperties.Max = HeatMapProperties.Values.Max();
				plotProvider.plotPropertiesBase = HeatMapProperties;

				plotHandler.EndOfInputCalculation(GeneralizedLinearModelView, HTMLWriter);
				HTMLWriter.Write(plotProvider.StopEmbedData());

				AddSliderData();

				HTMLWriter.Write(plotProvider.SetXValues(categories.ToArray()));

				HTMLWriter.Write(plotProvider.SetYValues(categories.ToArray()));

				HTMLWriter.Write(plotProvider.SetRestofOptions());

				HTMLWriter.Write(plotProvider.SetClosingRenderCode());

				HTMLWriter.Close();

				GeneralizedLinearModelView.TempFilePath = HTMLFileName;
			}

			base.EndOfInput(completedPrecedingActions, endOfInputComplete);
		}

		private void AddSliderData()
		{
			// Distinct keeps the order in which values first occur.
			data = data.Distinct().ToList();
			HTMLWriter.Write("datas = [");
			// Writes the first nine distinct values and then the last one. With ten values the
			// output is datas = [d0,…,d8,d9]; with more, the ones in between are skipped; with
			// fewer, each is written once.
			for (int i = 0; i < 9 && i < data.Count - 1; i++)
			{
				// Invariant culture keeps a dot as the decimal separator in the embedded array,
				// whatever the machine's culture.
				HTMLWriter.Write(data[i].ToString(System.Globalization.CultureInfo.InvariantCulture) + ",");
			}
			HTMLWriter.Write(data[data.Count - 1].ToString(System.Globalization.CultureInfo.InvariantCulture) + "]\n");
		}

		protected override void AssignOutput()
		{
			var outboundMeta = GeneralizedLinearModelView.OutboundMeta;
			// Gets or creates the cached output for the outbound metadata. The full HTML text is
			// placed in the first child field, and the result is set as the referenced object.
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
