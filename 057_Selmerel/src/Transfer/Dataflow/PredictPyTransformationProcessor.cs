/*
 * Runs a Python prediction script over the step's input and passes on each predicted row to the
 * outbound record. EndOfInput gives the script the source path and a separate output path.
 * AssignOutput then reads the output CSV back, drops the leading column and rounds the remaining
 * values.
 */
using Selmerel.Core;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow
{
    internal class PredictPyTransformationProcessor : PyScriptProcessor
    {
        private readonly string DestFilePath;
        private readonly DataflowItemDataPredict PredictModel;

        public PredictPyTransformationProcessor(DataflowRuntimeContext context, DataflowItemDataPredict predictModel) : base(context, predictModel, TempFileManager.GetTempFileName("Input"))
        {
            PyExecuter = new PredictPyExecuter(predictModel);
            PredictModel = predictModel;
            Context = context;

            // The output path is fixed for each processor instance, so repeated runs write to the
            // same file.
            DestFilePath = TempFileManager.GetTempFileName("OP");
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // The model path is set after base initialization, ahead of any EndOfInput.
            PredictModel?.SetModelPath();
        }

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            var pyScriptArguments = new PredictPyArguments
            {
                SourceFilePath = SourceFilePath,
                DestinationFilePath = DestFilePath
            };

            EndOfInput(pyScriptArguments);
        }

        protected override void AssignOutput()
        {
            var dataTable = DataTableExtensionMethods.ConvertCSVtoDataTable(DestFilePath);
            var targetPlotMeta = PredictModel.OutboundMeta;
            var outputObject = Context.GetFromCacheOrCreate(targetPlotMeta);

            for (var i = 0; i < dataTable.Rows.Count; i++)
            {
                var dataObject = new CDataObject(targetPlotMeta.GetReferencedAt(0));
                // SubArray takes Columns.Count - 1 values starting at index 1, so the first CSV
                // column is dropped. For example, a 4-column row yields 3 values, which the model
                // then rounds.
                var values = PredictModel.RoundToDecimals(StringExtensionMethods.SubArray(dataTable.Rows[i].ItemArray, 1, dataTable.Columns.Count - 1));
                dataObject.SetValues(values);
                
                outputObject.SetReferenced(dataObject, 0);
                // Each row is published and completed on its own, and the same cached output
                // object has its referenced record replaced for every row.
                RaiseTaskCompleted(outputObject);
            }
        }
    }
}
