/*
 * Streams a line plot into HTML: one series per field other than the X axis, plus one X value for
 * each record. Each record widens the running Min and Max, and its non-X values are buffered in
 * memory per field until DataSetCount reaches MaxStorableRecords. From then on every field gets a
 * temporary delimited file that first receives the buffered rows. The X value of each record is
 * written into the current embedded data block straight away. At end of input that block is closed
 * and one block per field is written, read from memory or from its temporary file. Temporary files
 * are deleted once they have been replayed.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Transfer;
using Selmerel.Core;
using Selmerel.Visualization;



namespace Selmerel.Transfer.Dataflow
{
    internal class LinePlotProcessor : BasicPlotsProcessor
    {
        /// <summary>
        /// Cast from the model's PlotProperties, so changes to Min, Max and CategoriesData go onto
        /// the model.
        /// </summary>
        private readonly LineProperties LineProperties;
        /// <summary>
        /// Holds a single key, "Data", which works as one global switch between in-memory storage
        /// and file storage for every field.
        /// </summary>
        private readonly Dictionary<string, bool> CategoriesIsLargeRecordSize = new Dictionary<string, bool>();
        /// <summary>
        /// Keys are field names wrapped in double quotes, the same strings that go into
        /// CategoriesData and CategoriesFiles.
        /// </summary>
        private readonly Dictionary<string, List<object[]>> CategoriesRecords = new Dictionary<string, List<object[]>>();

        public LinePlotProcessor(
            DataflowRuntimeContext context,
            DataflowItemDataBasicPlots basicPlotsModel)
            : base(context, basicPlotsModel, basicPlotsModel.Layout.Meta)
        {
            LineProperties = (LineProperties)basicPlotsModel.PlotProperties;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            
            var xAxis = LineProperties.XAxisIndex;
            // Every field except the X axis becomes a series, in layout order, and gets an empty
            // buffer under its quoted name.
            for (int i = 0; i < BasicPlotsModel.Layout.Fields.Count; i++)
            {
                if (i != xAxis)
                {
                    LineProperties.CategoriesData.Add($"\"{BasicPlotsModel.Layout.Fields[i].Name}\"");
                    CategoriesRecords.Add($"\"{BasicPlotsModel.Layout.Fields[i].Name}\"", new List<object[]>());
                }
            }
            CategoriesIsLargeRecordSize.Add("Data", false);
        }

        public override void Process(IDataflowTask task)
        {
            base.Process(task);
            ProcessRecord(task);
        }

        private void ProcessRecord(IDataflowTask task)
        {
            // Values are indexed by layout position, and that position must match the field
            // indexes used by SaveInMemory and SaveInFiles.
            var obj = task.Mapped.Referenced[task.MapGroupIndex].GetValues().ToArray();
            var XAxisIndex = LineProperties.XAxisIndex;
            SetMinMax(obj, XAxisIndex);

            // Memory is used while the count is below the limit; the first record at or above it
            // triggers the switch to files.
            if (LineProperties.DataSetCount < LineProperties.MaxStorableRecords)
            {
                SaveInMemory(obj, XAxisIndex);
            }
            else
            {
                SaveInFiles(obj, XAxisIndex);
            }

            // Storage and SetMinMax see the raw values, and the null and blank replacement is
            // applied only before the X value is written.
            ReplaceNullsAndBlanksByIndex(obj, XAxisIndex);
            // The X value is quoted and unescaped, so each record adds one string entry to the
            // open data block.
            HTMLWriter.Write(plotProvider.GetSingleDataRecord(new object[] { $"\"{obj[XAxisIndex].ToString().UnEscapeString()}\"" }));
        }

        private void SaveInFiles(object[] obj, int XAxisIndex)
        {
            // The switch happens once. Each field's writer is created and filled with its buffered
            // rows, and the buffer is removed so that later records go only to the file.
            if (!CategoriesIsLargeRecordSize["Data"])
            {
                CategoriesIsLargeRecordSize["Data"] = true;
                for (int i = 0; i < obj.Length; i++)
                {
                    if (i != XAxisIndex)
                    {
                        var catval = $"\"{BasicPlotsModel.Layout.Fields[i].Name}\"";
                        CreateWritersForAdditionalIncomingRecords(i, catval);
                        CategoriesRecords.Remove(catval);
                    }
                }
            }

            for (int i = 0; i < obj.Length; i++)
            {
                if (i != XAxisIndex)
                {
                    WriteDataToFiles(obj, i);
                }
            }
        }

        private void WriteDataToFiles(object[] obj, int i)
        {
            // Each field's file has a one-column layout, so the record carries just that field's
            // value.
            var delimitedWriter = (DelimitedWriter)CategoriesFiles[$"\"{BasicPlotsModel.Layout.Fields[i].Name}\""];
            var record = new RecordObject(delimitedWriter.Layout);
            record.SetValues(new[] { obj[i] });
            delimitedWriter.Process(record);
        }

        private void CreateWritersForAdditionalIncomingRecords(int i, string catval)
        {
            var layout = new DelimitedLayout();
            layout.AddField(BasicPlotsModel.Layout.Fields[i].Name, BasicPlotsModel.Layout.Fields[i].DataType, null,
                null);
            CategoriesFiles.Add(catval, new DelimitedWriter(layout,
                TempFileManager.GetTempFileName("LineR", "csv"), new DelimitedWriterOptions(), Context));
            ((DelimitedWriter)CategoriesFiles[catval]).Open();
            ((DelimitedWriter)CategoriesFiles[catval]).UnhandledException +=
                BasicPlotsTransformationProcessor_UnhandledException;
            // Copies the rows already buffered in memory for this field into the new file, so the
            // file holds the field's full history in arrival order.
            CopyData(
                (DelimitedWriter)CategoriesFiles[catval], CategoriesRecords[catval]);
        }

        private void SaveInMemory(object[] obj, int XAxisIndex)
        {
            for (int i = 0; i < obj.Length; i++)
            {
                if (i != XAxisIndex)
                    CategoriesRecords[$"\"{BasicPlotsModel.Layout.Fields[i].Name}\""].Add(new object[] { obj[i] });
            }
        }

        private void SetMinMax(object[] obj, int XAxisIndex)
        {
            // Values that are not numeric fall back to the current bound, so they never move it.
            // Example: for [x, 3, "a", 7] with Min 5 and Max 6, min is 3 and max is 7.
            double min = obj.Where((_, index) => index != XAxisIndex).Min(x => TryGetDouble(x) ?? LineProperties.Min);
            double max = obj.Where((_, index) => index != XAxisIndex).Max(x => TryGetDouble(x) ?? LineProperties.Max);
            if (min < LineProperties.Min)
                LineProperties.Min = min;
            if (max > LineProperties.Max)
            {
                LineProperties.Max = max;
            }
        }

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            // Returns without calling the base when the call comes from the end-of-input
            // notification or when no record was processed.
            if(InvokedByEOINotification || !ProcessInvoked)
                return;

            ProcessLineEOI();
            base.EndOfInput(completedPrecedingActions, endOfInputComplete);
        }

        private void ProcessLineEOI()
        {
           // Closes the block holding the X values; each writer must be closed before
           // WriteCategoryRecords reads the files back.
           HTMLWriter.Write(plotProvider.StopEmbedData());
            foreach (var cat in CategoriesFiles)
            {
                ((DelimitedWriter)cat.Value).Close();
            }

            WriteCategoryRecords();
            // Marks the plot as large once 5000 or more records were counted; this threshold is
            // separate from MaxStorableRecords.
            if (BasicPlotsModel.PlotProperties.DataSetCount >= 5000)
            {
                BasicPlotsModel.PlotProperties.IsLarge = true;
            }
        }

        private void WriteCategoryRecords()
        {
            foreach (string cat in LineProperties.CategoriesData)
            {
                string category = "Data";
                // The "Data" flag is global, so either every field is read back from a file or
                // every field is read from memory.
                if (CategoriesIsLargeRecordSize[category])
                {
                    var reader = new DelimitedReader(((DelimitedWriter)CategoriesFiles[cat]).Layout, 
                        ((DelimitedWriter)CategoriesFiles[cat]).FilePath, Context);
                    reader.Options.TrimStrings = false;
                    reader.Open();
                    bool check = true;
                    HTMLWriter.Write(plotProvider.StartEmbedData());
                    // Reads until Process returns null, writing each record as one entry of this
                    // field's data block.
                    while (check)
                    {
                        var record = reader.Process();
                        if (record == null)
                        {
                            check = false;
                            continue;
                        }
                        HTMLWriter.Write(plotProvider.GetSingleDataRecord(record.Values));
                    }
                    HTMLWriter.Write(plotProvider.StopEmbedData());
                    reader.Close();
                    // The temporary file is deleted once its contents are in the HTML.
                    FilePath.DeleteFile(reader.FilePath);
                }
                else
                {
                    HTMLWriter.Write(plotProvider.StartEmbedData());
                    for (int i = 0; i < CategoriesRecords[cat].Count(); i++)
                    {
                        HTMLWriter.Write(plotProvider.GetSingleDataRecord(CategoriesRecords[cat][i]));
                    }
                    HTMLWriter.Write(plotProvider.StopEmbedData());
                }
            }
        }

        
    }


}
