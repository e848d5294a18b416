/*
 * Builds a custom stacked bar plot. Each record's x-axis value is written into the HTML as it
 * arrives, while every other column is collected per category and emitted at end of input as its
 * own embedded data block. Rows stay in memory while DataSetCount is below MaxStorableRecords.
 * After that, all categories switch together to temporary CSV files, which first receive the rows
 * buffered so far. Running Min and Max over the non-x values are also kept on the plot properties.
 * Category keys are field names wrapped in double quotes and are used the same way in
 * CategoriesData, CategoriesRecords and CategoriesFiles.
 */
using Selmerel.Core;
using Selmerel.Visualization;
using System.Collections.Generic;
using System.Linq;
using BaseField = Selmerel.Transfer.BaseField;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow
{
    internal class CustomStackBarPlotProcessor : DistributionPlotsProcessor
    {
        /// <summary>
        /// The cast throws InvalidCastException when the plot properties are of another type.
        /// </summary>
        private readonly CustomStackBarProperties CustomStackBarProperties;
        /// <summary>
        /// Buffered one-value rows per category. A category's entry is removed once its rows have
        /// moved to a file.
        /// </summary>
        private readonly Dictionary<string, List<object[]>> CategoriesRecords = new Dictionary<string, List<object[]>>();
        /// <summary>
        /// Holds a single "Data" flag shared by every category, so the switch to files is
        /// all-or-nothing.
        /// </summary>
        private readonly Dictionary<string, bool> CategoriesIsLargeRecordSize = new Dictionary<string, bool>();
        /// <summary>
        /// Values are DelimitedWriter instances typed as object and cast at each use.
        /// </summary>
        private readonly Dictionary<string, object> CategoriesFiles = new Dictionary<string, object>();

        public CustomStackBarPlotProcessor(DataflowRuntimeContext context, DataflowItemDataDistributionPlots distributionPlotsModel)
            : base(context, distributionPlotsModel, distributionPlotsModel.Layout.Meta)
        {
            CustomStackBarProperties = (CustomStackBarProperties)distributionPlotsModel.PlotProperties;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // Every field except the x-axis one becomes a category, in layout order. For example,
            // fields A, B, C with XAxisIndex 0 give "\"B\"" and "\"C\"". Duplicate field names
            // make Add throw.
            int XAxisIndex = CustomStackBarProperties.XAxisIndex;

            for (int i = 0; i < DistributionPlotsModel.Layout.Fields.Count; i++)
            {
                if (i != XAxisIndex)
                {
                    CustomStackBarProperties.CategoriesData.Add("\"" + DistributionPlotsModel.Layout.Fields[i].Name + "\"");
                    CategoriesRecords.Add("\"" + DistributionPlotsModel.Layout.Fields[i].Name + "\"", new List<object[]>());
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
            // Values are taken positionally, so index i must line up with Layout.Fields[i] for the
            // category lookups below.
            object[] item = task.Mapped.Referenced[task.MapGroupIndex].GetValues().ToArray();

            int XAxisIndex = CustomStackBarProperties.XAxisIndex;
            // Min and Max are updated for every row before the storage choice.
            SetMinMax(item, XAxisIndex);

            // Once DataSetCount reaches MaxStorableRecords, rows go to files instead of memory.
            if (CustomStackBarProperties.DataSetCount < CustomStackBarProperties.MaxStorableRecords)
            {
                SaveInMemory(item, XAxisIndex);
            }
            else
            {
                SaveInFiles(item, XAxisIndex);
            }

            // The x value is unescaped and quoted before being written straight into the currently
            // open data block.
            HTMLWriter.Write(plotProvider.GetSingleDataRecord(new object[] { "\"" + item[XAxisIndex].ToString().UnEscapeString() + "\"" }));
        }

        /// <summary>
        /// On the first call only, a writer is created for each category, buffered rows are copied
        /// into it and the buffer is dropped. Later calls just append.
        /// </summary>
        private void SaveInFiles(object[] obj, int XAxisIndex)
        {
            if (!CategoriesIsLargeRecordSize["Data"])
            {
                CategoriesIsLargeRecordSize["Data"] = true;

                for (int i = 0; i < obj.Length; i++)
                {
                    if (i != XAxisIndex)
                    {
                        var catval = "\"" + DistributionPlotsModel.Layout.Fields[i].Name + "\"";

                        CreateWritersForAdditionalIncomingRecords(i, catval);
                        // Removing the buffer means the end-of-input pass reads this category back
                        // from its file.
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
            // Each value becomes a one-field record in its category's file.
            var delimitedWriter = (DelimitedWriter)CategoriesFiles["\"" + DistributionPlotsModel.Layout.Fields[i].Name + "\""];
            RecordObject record = new RecordObject(delimitedWriter.Layout);
            record.SetValues(new[] { obj[i] });
            delimitedWriter.Process(record);
        }

        /// <summary>
        /// Each category gets its own temp CSV with a single field of the source name and type. The
        /// writer's errors are forwarded, and the buffered rows are copied first so the file keeps
        /// arrival order.
        /// </summary>
        private void CreateWritersForAdditionalIncomingRecords(int i, string catval)
        {
            DelimitedLayout layout = new DelimitedLayout();
            layout.AddField(DistributionPlotsModel.Layout.Fields[i].Name, DistributionPlotsModel.Layout.Fields[i].DataType);

            CategoriesFiles.Add(
                catval,
                new DelimitedWriter(
                    layout,
                    TempFileManager.GetTempFileName("LineR", "csv"),
                    new DelimitedWriterOptions(),
                    Context
                )
            );

            ((DelimitedWriter)CategoriesFiles[catval]).Open();
            ((DelimitedWriter)CategoriesFiles[catval]).UnhandledException += DistributionPlotsTransformationProcessor_UnhandledException;
            CopyData((DelimitedWriter)CategoriesFiles[catval], CategoriesRecords[catval]);
        }

        private void SaveInMemory(object[] obj, int XAxisIndex)
        {
            for (int i = 0; i < obj.Length; i++)
            {
                if (i != XAxisIndex)
                {
                    // Each value is wrapped in a one-element array, the same shape as a file
                    // record.
                    CategoriesRecords["\"" + DistributionPlotsModel.Layout.Fields[i].Name + "\""].Add(new object[] { obj[i] });
                }
            }
        }

        private void SetMinMax(object[] obj, int XAxisIndex)
        {
            // Null or empty values are replaced by the current Min or Max, so they cannot move the
            // result. For example, with Min 0, Max 10 and non-x values "3", "" and "12", min is 0
            // and max is 12, so Max becomes 12. Non-numeric text throws in double.Parse.
            double min = obj.Where((x, index) => index != XAxisIndex).Select(x => TryGetDouble(x) ?? CustomStackBarProperties.Min).Min();
            double max = obj.Where((x, index) => index != XAxisIndex).Select(x => TryGetDouble(x) ?? CustomStackBarProperties.Max).Max();

            if (min < CustomStackBarProperties.Min)
            {
                CustomStackBarProperties.Min = min;
            }

            if (max > CustomStackBarProperties.Max)
            {
                CustomStackBarProperties.Max = max;
            }
        }

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            // Does nothing when end of input was already handled or no record was processed. In
            // that case the base step is skipped too.
            if (InvokedByEOINotification || !ProcessInvoked)
            {
                return;
            }

            ProcessLineEOI();

            base.EndOfInput(completedPrecedingActions, endOfInputComplete);
        }

        private void ProcessLineEOI()
        {
            // Ends the x-value block and closes the writers so their files are complete before
            // they are read back.
            HTMLWriter.Write(plotProvider.StopEmbedData());

            foreach (var file in CategoriesFiles)
            {
                ((DelimitedWriter)file.Value).Close();
            }

            WriteCategoryRecords();

            // This 5000 threshold sets IsLarge and is separate from MaxStorableRecords.
            if (DistributionPlotsModel.PlotProperties.DataSetCount >= 5000)
            {
                DistributionPlotsModel.PlotProperties.IsLarge = true;
            }
        }

        /// <summary>
        /// Emits one data block per category in CategoriesData order. Every block except the last
        /// gets its StopEmbedData here.
        /// </summary>
        private void WriteCategoryRecords()
        {
            foreach (string category in CustomStackBarProperties.CategoriesData)
            {
                string tag = "Data";
                // The flag is the same for all categories, so either every category is read from a
                // file or every one from memory.
                if (CategoriesIsLargeRecordSize[tag])
                {
                    DelimitedReader reader = new DelimitedReader(((DelimitedWriter)CategoriesFiles[category]).Layout, ((DelimitedWriter)CategoriesFiles[category]).FilePath, Context);
                    {
                        reader.Open();
                    }

                    bool inStream = true;

                    HTMLWriter.Write(plotProvider.StartEmbedData());
                    while (inStream)
                    {
                        var record = reader.Process();

                        if (record == null)
                        {
                            inStream = false; break;
                        }
                        else
                        {
                            HTMLWriter.Write(plotProvider.GetSingleDataRecord(record.Values));
                        }
                    }

                    if (CustomStackBarProperties.CategoriesData.Last() != category)
                    {
                        HTMLWriter.Write(plotProvider.StopEmbedData());
                    }

                    reader.Close();
                    // The temp file is deleted once its rows have been copied into the HTML.
                    Selmerel.Core.FilePath.DeleteFile(reader.FilePath, null);
                }
                else
                {
                    HTMLWriter.Write(plotProvider.StartEmbedData());

                    for (int i = 0; i < CategoriesRecords[category].Count; i++)
                    {
                        HTMLWriter.Write(plotProvider.GetSingleDataRecord(CategoriesRecords[category][i]));
                    }

                    if (CustomStackBarProperties.CategoriesData.Last() != category)
                    {
                        HTMLWriter.Write(plotProvider.StopEmbedData());
                    }
                }
            }
        }

        /// <summary>
        /// Passes a writer's error on to the processor's own unhandled-exception event.
        /// </summary>
        public void DistributionPlotsTransformationProcessor_UnhandledException(object sender, UnhandledErrorEventArgs e)
        {
            RaiseUnhandledException(e);
        }

        public void CopyData(DelimitedWriter delimitedWriter, List<object[]> obj)
        {
            foreach (var item in obj)
            {
                RecordObject record = new RecordObject(delimitedWriter.Layout);
                record.SetValues(item);

                delimitedWriter.Process(record);
            }
        }

        /// <summary>
        /// Closes and deletes category files only when PlotProperties is a
        /// CategoricalPlotProperties.
        /// </summary>
        protected override void OnTerminate()
        {
            if (DistributionPlotsModel?.PlotProperties != null)
            {
                if (DistributionPlotsModel.PlotProperties is CategoricalPlotProperties categoricalPlotProperties)
                {
                    foreach (var file in CategoriesFiles)
                    {
                        ((DelimitedWriter)file.Value).Close();
                        Selmerel.Core.FilePath.DeleteFile(((DelimitedWriter)file.Value).FilePath, null);
                    }
                }
            }

            base.OnTerminate();
        }

        /// <summary>
        /// Returns null for null or empty text. Otherwise double.Parse uses the current culture and
        /// throws on non-numeric text.
        /// </summary>
        protected double? TryGetDouble(object item)
        {
            if (item == null || string.IsNullOrEmpty(item.ToString()))
            {
                return null;
            }

            return double.Parse(item.ToString());
        }
    }
}
