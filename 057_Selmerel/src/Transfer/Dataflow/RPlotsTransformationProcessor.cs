/*
 * Wraps an image made by an R script in an HTML page. Process ignores the record and only notes
 * that input arrived. At end of input, if input arrived, zoom buttons, the PNG at RPlot.TempPNG,
 * helper functions and closing code are written. The writer is then closed, and the HTML path is
 * stored on the item data.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.Dataflow;
using Selmerel.Localization;
using Selmerel.Visualization;


namespace Selmerel.Transfer.Dataflow
{
	internal class RPlotsTransformationProcessor : PlotProcessorBase
	{
		private readonly DataflowItemDataRScript RPlot;

		public RPlotsTransformationProcessor(DataflowRuntimeContext context, DataflowItemDataRScript rPlot) : base(context, rPlot)
		{
			RPlot = rPlot;
			Context = context;
		}

		public void Process(RecordObject task)
		{
			ProcessInvoked = true;
		}

		public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
		{
			if (ProcessInvoked)
			{
				HTMLWriter.Write(plotProvider.AddZoomButtons());

				HTMLWriter.Write(plotProvider.AddImage(RPlot.TempPNG));

				HTMLWriter.Write(plotProvider.AddFunctions());

				HTMLWriter.Write(plotProvider.SetClosingRenderCode());

				HTMLWriter.Close();

				RPlot.TempFilePath = HTMLFileName;
			}

			base.EndOfInput(completedPrecedingActions, endOfInputComplete);
		}
	}
}
