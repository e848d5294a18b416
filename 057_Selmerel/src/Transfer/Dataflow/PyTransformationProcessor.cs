/*
 * Runs a user Python script and delivers its result either as data rows or as a plot. The
 * constructor picks the mode by deciding whether to create a plot processor. EndOfInput hands the
 * source, destination and PNG paths to the script. AssignOutput then either emits the rows or
 * drives the plot processor, and in both cases removes the destination file.
 */
using Selmerel.Core;
using Selmerel.Visualization;
using IMetaObject = Selmerel.Core.IMetaObject;

namespace Selmerel.Transfer.Dataflow
{
	internal class PyTransformationProcessor : PyScriptProcessor
	{
		private readonly PyPlotsProcessor PyPlot;
		private readonly DataflowItemDataPyScript PyScriptModel;
		private readonly string destFilePath;

		protected override bool AllowsNulls => true;

		public PyTransformationProcessor(DataflowRuntimeContext context, DataflowItemDataPyScript pyScriptModel) : base(context, pyScriptModel,TempFileManager.GetTempFileName("ICA"))
		{
			PyExecuter = new PyScriptPyExecuter();
			PyScriptModel = pyScriptModel;
			Context = context;

			destFilePath = TempFileManager.GetTempFileName("Py");
			// The PNG path is stored on the model, and EndOfInput passes this same path to the
			// script as VisualizationFilePath.
			PyScriptModel.TempPNG = TempFileManager.GetTempFileName("Py", "png");

			// Since && binds tighter than ||, Visualize mode alone is enough; otherwise
			// SavePlotCheckBox must be set and the run must not be a preview.
			if (PyScriptModel.previewType == StatsPreviewType.Visualize || PyScriptModel.SavePlotCheckBox && !context.IsPreviewing)
			{
				PyPlot = new PyPlotsProcessor(context, pyScriptModel, null);
				
			}
		}

		public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
		{
			var pyScriptArguments = new PyScriptPyArguments
			{
				SourceFilePath = SourceFilePath,
				DestFilePath = destFilePath,
				VisualizationFilePath = PyScriptModel.TempPNG,
			};
			
			EndOfInput(pyScriptArguments);
			
			// The plot processor gets EndOfInput only after the script run has been started above.
			PyPlot?.EndOfInput(completedPrecedingActions, endOfInputComplete);
		}
		
		protected override void AssignOutput()
		{
			if (PyPlot == null)
			{
				AssignValuesToOutput();
			}
			else
			{
				RunPlotsProcessor();
			}

			// Runs after either branch, so the destination file is removed whether rows or a plot
			// were produced.
			DeleteFiles();
		}
		
		private void RunPlotsProcessor()
		{
			// The plot processor is given a single null record and then a parameterless
			// EndOfInput; the destination CSV is not read on this path.
			PyPlot.Process(null);
			PyPlot.EndOfInput();
		}

		private void AssignValuesToOutput()
		{
			// Loads the output csv into a datatable and then assigns values to the record.

			var dataTable = DataTableExtensionMethods.ConvertCSVtoDataTable(destFilePath);
			var targetPlotMeta = PyScriptModel.OutboundMeta;
			var outputObject = Context.GetFromCacheOrCreate(targetPlotMeta);

			for (var i = 0; i < dataTable.Rows.Count; i++)
			{
				var dataObject = new CDataObject(targetPlotMeta.GetReferencedAt(0));
				// SubArray(1, 2) starts at index 1, so the leading column of each row is not
				// passed on.
				dataObject.SetValues(dataTable.Rows[i].ItemArray.SubArray(1, 2));
				outputObject.SetReferenced(dataObject, 0);

				RaiseTaskCompleted(outputObject);
			}
		}

        protected override void DeleteFiles()
        {
            base.DeleteFiles();
			
			// The existence check means a run that left no destination file skips the delete.
			if(FilePath.FileExists(destFilePath))
				FilePath.DeleteFile(destFilePath);
		}
	}
}
