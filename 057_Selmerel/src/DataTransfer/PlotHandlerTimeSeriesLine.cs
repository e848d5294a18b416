/*
 * Writes a time series line chart in two passes. While records arrive, each time label goes
 * straight into the open HTML block, and the data, lower-bound and upper-bound values are spooled
 * to three temporary single-column CSV files. At end of input that block is closed, and each file
 * is read back into its own embedded block and then deleted.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Visualization;
using System;
using System.Collections.Generic;
using System.Web;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer
{
	internal class PlotHandlerTimeSeriesLine : PlotHandlerBase
	{
		/// <summary>
		/// Keyed by record field index; Add throws if two of the three indices are equal.
		/// </summary>
		public Dictionary<int, DelimitedWriter> DelimitedFiles;
		private readonly int[] indices;
		private readonly string[] keys;

		public PlotHandlerTimeSeriesLine()
		{
		}

		public PlotHandlerTimeSeriesLine(EChartsPlotProvider plotProvider, DataflowItemDataTimeSeriesPlots tsm, IFlowRuntimeContext context) : base(plotProvider)
		{
			var dataIndex = (tsm.PlotProperties as TimeSeriesLineProperties).DataIndex;
			var lowerBoundIndex = (tsm.PlotProperties as TimeSeriesLineProperties).LowerBoundIndex;
			var upperBoundIndex = (tsm.PlotProperties as TimeSeriesLineProperties).UpperBoundIndex;

			var layout = new DelimitedLayout();
			layout.AddField("Data", DataType.Real);
			indices = new[] { dataIndex, lowerBoundIndex, upperBoundIndex };
			keys = new[] { "Data", "Lower_Bound", "Upper_Bound" };

			DelimitedFiles = new Dictionary<int, DelimitedWriter>();
			Context = context;
			var j = 0;

			foreach (var index in indices)
			{
				// Each writer is opened at once so that AssignProperties can write to it.
				var delimitedWriter = new DelimitedWriter(layout, TempFileManager.GetTempFileName(keys[j], "csv"), new DelimitedWriterOptions(), Context);
				DelimitedFiles.Add(index, delimitedWriter);
				delimitedWriter.Open();
				j++;
			}
		}

		public override void AssignProperties(object[] obj, DataflowItemDataMultiGroupTransformation visualizationModel,
			HTMLWriter writer)
		{
			var timeModel = (INeedsTimeSeriesVariable)visualizationModel;
			var timeIndex = timeModel.Tindex;

			foreach (var index in indices)
			{
				var delimitedRecord = new RecordObject(DelimitedFiles[index].Layout);
				// A null value is stored as the text null.
				delimitedRecord.SetValues(new[] { obj[index] ?? "null" });
				DelimitedFiles[index].Process(delimitedRecord);
			}

			// The time value is unescaped, encoded as a JavaScript string and quoted.
			writer.Write(plotProvider.GetSingleDataRecord(new object[] { "\"" + HttpUtility.JavaScriptStringEncode(obj[timeIndex].ToString().UnEscapeString()) + "\"" }));
		}

		public override void EndOfInputCalculation(DataflowItemDataMultiGroupTransformation visualizationModel,
			HTMLWriter htmlWriter)
		{
			htmlWriter.Write(plotProvider.StopEmbedData());

			var i = 0;
			foreach (var fileKeyValuePair in DelimitedFiles)
			{
				fileKeyValuePair.Value.Close();
				var delimitedReader = new DelimitedReader(fileKeyValuePair.Value.Layout, fileKeyValuePair.Value.FilePath, Context);
				delimitedReader.Open();
				// The final block is left open for the caller to close.
				bool last = i + 1 == DelimitedFiles.Count;
				htmlWriter.Write(plotProvider.StartEmbedData());
				while (true)
				{
					var record = delimitedReader.Process();
					if (record == null) break;
					htmlWriter.Write(plotProvider.GetSingleDataRecord(record.Values));
				}
				if (!last)
				{
					htmlWriter.Write(plotProvider.StopEmbedData());
				}
				delimitedReader.Close();

				// The temporary file is removed once its records are written.
				FilePath.DeleteFile(delimitedReader.FilePath);
				i++;
			}
		}
	}
}
