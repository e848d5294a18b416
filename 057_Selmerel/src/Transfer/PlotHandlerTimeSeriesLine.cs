/*
 * Streams a time-series line plot with bounds. Each row's time value goes straight into the open
 * data block, while its data, lower-bound and upper-bound values are spooled to three temporary
 * delimited files. At end of input the time block is closed, and each file is read back into its
 * own data block and then deleted, so every bound series follows the whole time axis.
 * AssignProperties writes to the files that the three-argument constructor creates and opens.
 */
using Selmerel.Core;

using Selmerel.Visualization;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    internal class PlotHandlerTimeSeriesLine : PlotHandlerBase
    {
        private readonly int[] indices;
        private readonly string[] keys;
        /// <summary>
        /// Keyed by source column index; Dictionary.Add throws if two of the three indices are
        /// equal.
        /// </summary>
        public Dictionary<int, DelimitedWriter> DelimitedFiles;

        public PlotHandlerTimeSeriesLine()
        {

        }
        public PlotHandlerTimeSeriesLine(EChartsPlotProvider plotProvider,
         DataflowItemDataTimeSeriesPlots tsm, IFlowRuntimeContext context) : base(plotProvider)
        {
            var dataindex = ((TimeSeriesLineProperties)tsm.PlotProperties).DataIndex;
            var lowerBoundindex = ((TimeSeriesLineProperties)tsm.PlotProperties).LowerBoundIndex;
            var upperBoundindex =  ((TimeSeriesLineProperties)tsm.PlotProperties).UpperBoundIndex;


            // One single-field Real layout is shared by all three writers and later by the readers
            // built from them.
            var layout = new DelimitedLayout();

            layout.AddField("Data", dataType: DataType.Real);

            indices = new int[] { dataindex, lowerBoundindex, upperBoundindex };
            keys = new string[] { "Data", "Lower_Bound", "Upper_Bound" };

            DelimitedFiles = new Dictionary<int, DelimitedWriter>();
            Context = context;
            int count = 0;
            foreach (var item in indices)
            {
                var writer = new DelimitedWriter(layout, TempFileManager.GetTempFileName(keys[count], "csv", null), new DelimitedWriterOptions(),
                                                Context);
                DelimitedFiles.Add(item, writer);
                writer.Open();
                count++;
            }

            
        }
        public override void AssignProperties(object?[]? obj, DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter writer)
        {
            

            var tindex = ((INeedsTimeSeriesVariable)visualizationModel).Tindex;
            foreach (var item in indices)
            {
                var record = new RecordObject(DelimitedFiles[item].Layout);
                // A null value is stored as the text "null", so every file keeps one record per
                // row and the three series stay aligned with the time axis.
                record.SetValues(new object[] { obj[item]??"null" });
                DelimitedFiles[item].Process(record);
            }

            // The time value is quoted and JavaScript-encoded, so it is emitted as a string
            // literal.
            writer.Write(plotProvider.GetSingleDataRecord(new object[] { "\"" + JavaScriptEncoder.Default.Encode(obj[tindex].ToString().UnEscapeString()) + "\"",
                }));



        }

        public override void EndOfInputCalculation(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter htmlWriter)
        {
            htmlWriter.Write(plotProvider.StopEmbedData());
            var count = 0;

            foreach (var item in DelimitedFiles)
            {
                item.Value.Close();

                var reader = new DelimitedReader(item.Value.Layout, item.Value.FilePath, Context);
                reader.Open();

                // No stop marker follows the last file's block; that block is left open when this
                // method returns.
                var last = count + 1 == DelimitedFiles.Count;
                htmlWriter.Write(plotProvider.StartEmbedData());
                while (true)
                {
                    var obj = reader.Process();
                    if (obj == null)
                        break;
                    

                    htmlWriter.Write(plotProvider.GetSingleDataRecord( obj.Values));

                }

                if (!last)
                    htmlWriter.Write(plotProvider.StopEmbedData());
                reader.Close();
                // Each temp file is deleted as soon as its records have been copied into the
                // output.
                FilePath.DeleteFile(reader.FilePath);
                count++;
                }

            }
    }
}
