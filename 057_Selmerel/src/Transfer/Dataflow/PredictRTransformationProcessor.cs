/*
 * Runs an R prediction script and emits each row of its output CSV as a separate record.
 * EndOfInput passes the source and destination paths to the script. AssignOutput reads the
 * destination file back, drops the leading column and rounds the rest through the model.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    internal class PredictRTransformationProcessor : RScriptProcessor
    {
        private readonly DataflowItemDataPredict PredictModel;
        private readonly string destFilePath;

        public PredictRTransformationProcessor(DataflowRuntimeContext context,DataflowItemDataPredict predictModel) : base(context, predictModel, TempFileManager.GetTempFileName("IP"))
        {
            RExecuter = new PredictRExecuter(predictModel);
            PredictModel = predictModel;
            Context = context;

            // This destination path is the only file listed in FilesToDelete below.
            destFilePath = TempFileManager.GetTempFileName("OP");
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            PredictModel?.SetModelPath();
        }

        /// <summary>
        /// Only the script's output file is listed for deletion here.
        /// </summary>
        protected override IEnumerable<string> FilesToDelete => new[] { destFilePath };

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            var rScriptArguments = new PredictRArguments
            {
                SourceFilePath = SourceFilePath,
                DestinationFilePath = destFilePath,
            };

            EndOfInput(rScriptArguments);
        }

        protected override void AssignOutput()
        {
            var dataTable = DataTableExtensionMethods.ConvertCSVtoDataTable(destFilePath);
            var targetPlotMeta = PredictModel.OutboundMeta;
            var outputObject = Context.GetFromCacheOrCreate(targetPlotMeta);

            for (var i = 0; i < dataTable.Rows.Count; i++)
            {
                var dataObject = new CDataObject(targetPlotMeta.GetReferencedAt(0));
                // SubArray takes Columns.Count - 1 values starting at index 1, which drops the
                // first column. For example, a 3-column row yields 2 values before rounding.
                var values = PredictModel.RoundToDecimals(StringExtensionMethods.SubArray(dataTable.Rows[i].ItemArray, 1, dataTable.Columns.Count - 1));
                dataObject.SetValues(values);

                outputObject.SetReferenced(dataObject, 0);
                // Completion is raised once per row, with the cached output object's referenced
                // record replaced each time.
                RaiseTaskCompleted(outputObject);
            }
        }
    }
}
