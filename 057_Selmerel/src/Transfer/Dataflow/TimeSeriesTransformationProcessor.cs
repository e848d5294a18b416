/*
 * Runs a univariate time-series step through the base script processor using
 * UnivariateTimeSeriesModelsRExecutor. EndOfInput hands an argument object with no paths set to
 * the base EndOfInput, and AssignOutput only deletes temporary files, so no output is assigned
 * here.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Visualization;
using System;
using System.Data.SqlTypes;
using System.Runtime.InteropServices.ComTypes;

namespace Selmerel.Transfer.Dataflow
{
    internal class TimeSeriesTransformationProcessor : RScriptProcessor
    {
        private readonly DataflowItemDataTimeSeriesTransformation TimeSeriesTransformationModel;

        /// <summary>
        /// The base receives a fresh temp CSV path for the collected input.
        /// </summary>
        public TimeSeriesTransformationProcessor(DataflowRuntimeContext context,
                     DataflowItemDataTimeSeriesTransformation timeSeriesTransformationModel) : base(context, timeSeriesTransformationModel, TempFileManager.GetTempFileName("Input", "csv"))
        {
            RExecuter = new UnivariateTimeSeriesModelsRExecutor();
            TimeSeriesTransformationModel = timeSeriesTransformationModel;

            Context = context;
        }
        /// <summary>
        /// Null cells are accepted as input.
        /// </summary>
        protected override bool AllowsNulls => true;
        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            // No properties are set on the arguments before they reach the base overload.
            UnivariateTimeSeriesModelsRArguments args = new UnivariateTimeSeriesModelsRArguments();

            EndOfInput(args);
        }

        protected override void AssignOutput()
        {
            DeleteFiles();
        }

        /// <summary>
        /// Nulls skip the check; a value that fails double.Parse raises a general Exception with
        /// the localized invalid-data-type message.
        /// </summary>
        private void ValidateDataType(object[] obj, int index)
        {
            if (obj[index] == null)
                return;
            try
            {
                double.Parse(obj[index].ToString());
            }
            catch (Exception e)
            {
                throw new Exception(Localizable.Messages.TimeSeriesSmoothingInvalidFieldDataType.Text, e.InnerException);
            }
        }
        protected override void DeleteFiles()
        {
            base.DeleteFiles();
        }
    }
}
