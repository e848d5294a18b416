/*
 * Runs a univariate time-series R model step. The base RScriptProcessor is given a fresh temporary
 * CSV path with the prefix "Input", and the R executor is set in the constructor. At end of input,
 * an argument object with no properties set is handed to the base run. Temporary files are deleted
 * when output is assigned.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.Dataflow;
using Selmerel.Localization;
using Selmerel.Visualization;
using System;

namespace Selmerel.Transfer.Dataflow
{
	internal class DataflowItemDataTimeSeriesTransformationProcessor : RScriptProcessor
	{
		private readonly DataflowItemDataTimeSeriesTransformation TimeSeriesTransformationModel;

		public DataflowItemDataTimeSeriesTransformationProcessor(DataflowRuntimeContext context, DataflowItemDataTimeSeriesTransformation timeSeriesTransformationModel) : base(context, timeSeriesTransformationModel, TempFileManager.GetTempFileName("Input", "csv"))
		{
			RExecuter = new UnivariateTimeSeriesModelsRExecutor();
			TimeSeriesTransformationModel = timeSeriesTransformationModel;
			Context = context;
		}

		/// <summary>
		/// Returning true tells the base class to let null field values through.
		/// </summary>
		protected override bool AllowsNulls => true;

		public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
		{
			var args = new UnivariateTimeSeriesModelsRArguments();

			EndOfInput(args);
		}

		protected override void AssignOutput()
		{
			DeleteFiles();
		}

		/// <summary>
		/// A null value passes. Any other value whose text does not parse as a double raises an
		/// exception with the localized invalid-field-type message.
		/// </summary>
		private void ValidateDataType(object[] obj, int index)
		{
			if (obj[index] != null)
			{
				try
				{
					double.Parse(obj[index].ToString());
				}
				catch (Exception ex)
				{
					throw new Exception(Localizable.Messages.TimeSeriesSmoothingInvalidFieldDataType.Text, ex.InnerException);
				}
			}
		}

		protected override void DeleteFiles()
		{
			base.DeleteFiles();
		}
	}
}
