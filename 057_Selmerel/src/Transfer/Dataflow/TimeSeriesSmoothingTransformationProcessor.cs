/*
 * Runs a time-series smoothing step whose computation is handed to the base script processor
 * together with a set of temporary CSV and JSON paths, then turns the files it produces into
 * output data objects or plots. Each incoming record goes through PostProcessing, which checks
 * that every non-time column is numeric and remembers the latest time value in lastDate. At end of
 * input, EndOfInput checks simple-moving-average window sizes against the record count, passes the
 * paths to the base EndOfInput and then calls AssignOutput. AssignOutput either builds tabular
 * output from the result files or renders one plot per field. The temp paths and lastDate are
 * shared by these stages, so lastDate must be set by PostProcessing before either output path
 * runs.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Visualization;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.IO;
using System.Linq;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Processor for a smoothing dataflow item; it also exposes Graphs, which AssignGraphs
    /// publishes as output rows.
    /// </summary>
    internal class TimeSeriesSmoothingTransformationProcessor : RScriptProcessor, ISupportsMultiGraphs
    {
        private readonly string destAdvanceDiagnosticsFilePath;
        private readonly string destArgumentFilePath;
        private readonly string destDiagnosticsFilePath;
        /// <summary>
        /// Maps each non-time field name to its own output CSV path; AssignValuesToOutput and
        /// DeleteFiles use the same keys.
        /// </summary>
        private readonly Dictionary<string, string> destOutputFilePaths;
        private readonly string destParametersFilePath;
        private readonly string destReportFittedForecastFilePath;
        /// <summary>
        /// Per-field fitted-and-residuals CSV paths, keyed like destOutputFilePaths; read only when
        /// FittedAndResidualValues is set.
        /// </summary>
        private readonly Dictionary<string, string> destReportFittedResidualsFilePaths;
        private readonly string GraphFilePath;
        private readonly DataflowItemDataTimeSeriesSmoothing TimeSeriesSmoothingModel;
        private readonly int currentSequence;
        private int longestIndex;
        private int longestSequence;
        /// <summary>
        /// Holds the time column value of the most recent record as a string; it stays empty until
        /// PostProcessing sees a record.
        /// </summary>
        private string lastDate = string.Empty;
        /// <summary>
        /// Built in the constructor only under the plot conditions below, and replaced for every
        /// field inside RunPlotsProcessor.
        /// </summary>
        private TimeSeriesSmoothingPlotsProcessor _timeSeriesSmoothingSmoothingView;

        /// <summary>
        /// The base receives a fresh temp CSV path, which the processor later reads back as
        /// SourceFilePath.
        /// </summary>
        public TimeSeriesSmoothingTransformationProcessor(DataflowRuntimeContext context,
                     DataflowItemDataTimeSeriesSmoothing timeSeriesSmoothingModel) : base(context, timeSeriesSmoothingModel, TempFileManager.GetTempFileName("Input", "csv"))
        {
            RExecuter = new TimeSeriesSmoothingRExecutor();
            TimeSeriesSmoothingModel = timeSeriesSmoothingModel;
            Context = context;

            destOutputFilePaths = new Dictionary<string, string>();
            destReportFittedResidualsFilePaths = new Dictionary<string, string>();
            // Only non-time fields get paths, so a layout Date, Sales, Cost yields the keys Sales
            // and Cost with two temp files each.
            for (var i = 0; i < TimeSeriesSmoothingModel.Layout.Fields.Count; i++)
            {
                if (!TimeSeriesSmoothingModel.Layout.Fields[i].IsTimeVariable)
                {
                    var key = TimeSeriesSmoothingModel.Layout.Fields[i].Name;
                    destOutputFilePaths[key] = TempFileManager.GetTempFileName(key + "Output", "csv").UnEscapeString();
                    destReportFittedResidualsFilePaths[key] = TempFileManager.GetTempFileName(key + "Fitted_and_Residuals", "csv").UnEscapeString();
                }
            }
            destReportFittedForecastFilePath = TempFileManager.GetTempFileName("Fitted_and_Forecast", "csv").UnEscapeString();
            destDiagnosticsFilePath = TempFileManager.GetTempFileName("Diagnostics", "csv").UnEscapeString();
            destParametersFilePath = TempFileManager.GetTempFileName("Parameters", "csv").UnEscapeString();
            destAdvanceDiagnosticsFilePath = TempFileManager.GetTempFileName("AdvanceDiagnostics", "csv").UnEscapeString();
            destArgumentFilePath = TempFileManager.GetTempFileName("TimeSeriesRArguments", "json").UnEscapeString();
            GraphFilePath = TempFileManager.GetTempFileName("GraphOutput", "csv").UnEscapeString();
            // A plots processor is needed when previewing as Visualize, or when saving plots
            // during a real run rather than a preview.
            if (TimeSeriesSmoothingModel.previewType == StatsPreviewType.Visualize || (TimeSeriesSmoothingModel.SavePlotCheckBox && !context.IsPreviewing))
            {
                // Uses the field at position 1 and the Meta of GetOutputLayoutHeaders, so the
                // layout needs at least two fields here.
                _timeSeriesSmoothingSmoothingView = new TimeSeriesSmoothingPlotsProcessor(context, TimeSeriesSmoothingModel, TimeSeriesSmoothingModel.Layout.Fields[1].Name, GetOutputLayoutHeaders().Meta, this);
            }
        }

        /// <summary>
        /// Null cells pass through; ValidateDataType returns early for them.
        /// </summary>
        protected override bool AllowsNulls => true;
        /// <summary>
        /// Reset to an empty list by AssignOutput before plots run; AssignGraphs turns each entry
        /// into one output row.
        /// </summary>
        public List<string> Graphs { get; set; }
        public IMetaObject OutboundMeta { get; set; }

        /// <summary>
        /// Runs once per record: every column except the time index Tindex must parse as a number,
        /// and the time value is kept so output dates can continue from the last input date.
        /// </summary>
        protected override RecordObject PostProcessing(object[] obj, RecordObject processed)
        {
            for (var i = 0; i < obj.Length; i++)
            {
                if (TimeSeriesSmoothingModel.Tindex != i)
                {
                    ValidateDataType(obj, i);
                }
            }
            lastDate = obj[TimeSeriesSmoothingModel.Tindex].ToString();
            return processed;
        }

        /// <summary>
        /// Stores the current run length as the longest when it exceeds it, with its start at
        /// RecordCount minus the run length, for example 10 records and a run of 4 give index 6.
        /// </summary>
        private void CheckLongestSequence()
        {
            {
                if (currentSequence > longestSequence)
                {
                    longestSequence = currentSequence;
                    longestIndex = RecordCount - currentSequence;
                }
            }
        }

        /// <summary>
        /// Fails before any script work when a simple-moving-average window does not fit the record
        /// count, then runs the script step and assigns output in that order.
        /// </summary>
        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            if (ProcessInvoked)
            {
                // Check the window size of all simple moving average properties against the record count
                var simpleMovingAverageProperties = TimeSeriesSmoothingModel.GetPropertyByMethod(SmoothingMethod.SimpleMovingAverage);
                foreach (var item in simpleMovingAverageProperties)
                {
                    var itemKey = TimeSeriesSmoothingModel.GetKey(item);
                    // Properties with a blank key, or whose key names the time variable, are
                    // skipped.
                    if (!string.IsNullOrWhiteSpace(itemKey) && !TimeSeriesSmoothingModel.Layout.Fields[itemKey, true].IsTimeVariable)
                    {
                        try
                        {
                            ((SimpleMovingAverageProperties)item).CheckWindowSize(RecordCount);
                        }
                        catch (Exception ex)
                        {
                            // The prefixed message is used as a format string, so a {0}
                            // placeholder in the check's message receives the field name.
                            var message = TimeSeriesSmoothingModel.Name + ": " + ex.Message;
                            throw new CPException(string.Format(message, itemKey));
                        }
                    }
                }
            }

            // Bundles every temp path so the script step writes its results exactly where
            // AssignValuesToOutput and RunPlotsProcessor later read them.
            TimeSeriesSmoothingRArguments args = new TimeSeriesSmoothingRArguments()
            {
                SourceFilePath = SourceFilePath,
                OutputFilePaths = destOutputFilePaths,
                FittedAndResidualsFilePaths = destReportFittedResidualsFilePaths,
                FittedAndForecastFilePath = destReportFittedForecastFilePath,
                DiagnosticsFilePath = destDiagnosticsFilePath,
                ParametersFilePath = destParametersFilePath,
                AdvanceDiagnosticsFilePath = destAdvanceDiagnosticsFilePath,
                ArgumentFilePath = destArgumentFilePath,
                GraphFilePath = GraphFilePath
            };
            // Passes the arguments to the base overload, which must have written the result files
            // before AssignOutput reads them.
            EndOfInput(args);

            AssignOutput(completedPrecedingActions, endOfInputComplete);
        }

        /// <summary>
        /// The Output preview type yields tabular output only; any other type produces graphs.
        /// </summary>
        protected override void AssignOutput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            if (TimeSeriesSmoothingModel.previewType == StatsPreviewType.Output)
            {
                AssignValuesToOutput();
                return;
            }
            // A fresh list keeps entries from an earlier run out of this result.
            Graphs = new List<string>();
            RunPlotsProcessor(GraphFilePath, completedPrecedingActions, endOfInputComplete);
            AssignGraphs();
        }

        /// <summary>
        /// Adds one child per Graphs entry, with the text at value position 0, under the first
        /// child collection of referenced object 0. When Graphs is empty, SetReferenced is never
        /// called, and the result carries no graph object.
        /// </summary>
        public void AssignGraphs()
        {
            var outputReferenced = Context.GetFromCacheOrCreate(OutboundMeta);
            
            var outputMeta = OutboundMeta.GetReferencedAt(0);

            var outputDataObject = new CDataObject(OutboundMeta.GetReferencedAt(0));            

            Graphs.ForEach(text =>
            {
                var cDataObject = new CDataObject(outputMeta.GetChildAt(0));
                cDataObject.SetValue(0, text);
                outputDataObject.Children[0].Add(cDataObject);
                outputReferenced.SetReferenced(outputDataObject, 0);
            });

            RaiseTaskCompleted(outputReferenced, false);
        }

        /// <summary>
        /// Builds the expected columns of the graph CSV: a Date column Time, then two Real columns
        /// per field from position 1 on. For fields Date, Sales, Cost this gives Time, Sales,
        /// Sales.1, Cost, Cost.1.
        /// </summary>
        public DelimitedLayout GetOutputLayoutHeaders()
        {
            var Headers = new DelimitedLayout();
            Headers.AddField("Time", DataType.Date);
            for (int i = 1; i < TimeSeriesSmoothingModel.Layout.Fields.Count; i++)
            {
                Headers.AddField(TimeSeriesSmoothingModel.Layout.Fields[i].Name, DataType.Real);
                Headers.AddField(TimeSeriesSmoothingModel.Layout.Fields[i].Name + "." + Convert.ToString(1), DataType.Real);
            }
            return Headers;
        }

        /// <summary>
        /// For each field from position 1, a new plots processor is created and the graph CSV is
        /// read once more than there are categories. Pass 0 feeds whole records to Process. Each
        /// later pass writes the single quoted value of column index between StartEmbedData and
        /// StopEmbedData. index rises once per pass and drops by one after each field, so with two
        /// categories the first field uses 0, 1, 2 and the next field starts at 2.
        /// </summary>
        private void RunPlotsProcessor(string path, FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            var Headers = GetOutputLayoutHeaders();
            var HasDateTime = true;
            // Columns are matched by header name, so the CSV's header names must match the names
            // from GetOutputLayoutHeaders.
            Headers.ReaderOptions.ColumnMatching = ColumnMatching.UseFieldHeaders;
            int index = 0;
            for (int fieldLoop = 1; fieldLoop <= TimeSeriesSmoothingModel.Layout.Fields.Count - 1; fieldLoop++)
            {
                _timeSeriesSmoothingSmoothingView = new TimeSeriesSmoothingPlotsProcessor((DataflowRuntimeContext)Context, TimeSeriesSmoothingModel, TimeSeriesSmoothingModel.Layout.Fields[fieldLoop].Name, Headers, this) { CurrentField = TimeSeriesSmoothingModel.Layout.Fields[fieldLoop].Name };

                // Each field restarts date continuation from the last input date, converting a
                // bare year first.
                string lastdate = GetLastDate(lastDate);

                for (int dataIndex = 0; dataIndex <= _timeSeriesSmoothingSmoothingView.LineProperties.CategoriesData.Count; dataIndex++)
                {
                    // A new reader per pass rereads the file from the start.
                    var reader = new DelimitedReader(Headers, path, Context);
                    reader.Open();
                    if (dataIndex > 0)
                        _timeSeriesSmoothingSmoothingView.HTMLWriter.Write(_timeSeriesSmoothingSmoothingView.plotProvider.StartEmbedData());
                    try
                    {
                        while (HasDateTime)
                        {
                            var record = reader.Process();
                            if (record == null)
                                break;
                            // Rows whose time is the string NA get a date one frequency step after
                            // the previous row's date.
                            if ((string)record.Values[0] == "NA")
                                record.Values[0] = GetNextDate(record.Values, lastdate, TimeSeriesSmoothingModel.TimeFrequencyType);
                            if (dataIndex > 0)
                            {
                                _timeSeriesSmoothingSmoothingView.HTMLWriter.Write(_timeSeriesSmoothingSmoothingView.plotProvider.GetSingleDataRecord(new object[] { "\"" + record.Values[index].ToString().UnEscapeString() + "\"" }));
                            }
                            else
                            {
                                _timeSeriesSmoothingSmoothingView.Process(record);
                            }
                            // Carrying the date forward lets consecutive NA rows keep advancing
                            // instead of repeating the same date.
                            lastdate = record.Values[0].ToString();
                        }
                        // StopEmbedData closes every pass, while StartEmbedData is written only
                        // for passes after the first.
                        _timeSeriesSmoothingSmoothingView.HTMLWriter.Write(_timeSeriesSmoothingSmoothingView.plotProvider.StopEmbedData());
                    }
                    finally
                    {
                        // The reader is closed even when a record throws during plotting.
                        reader.Close();
                    }
                    index++;
                }
                // The plots processor is finished once per field, after all of that field's
                // passes.
                _timeSeriesSmoothingSmoothingView?.EndOfInput(completedPrecedingActions, endOfInputComplete);
                index--;
            }
        }

        /// <summary>
        /// Builds the tabular output. Referenced object 0 holds one entry per value field with its
        /// smoothed rows, plus fitted and residual rows on request. Referenced object 1 holds
        /// diagnostics, optional advanced diagnostics and parameters, and optionally the
        /// fitted-and-forecast rows. It then raises completion and deletes the temp files.
        /// </summary>
        private void AssignValuesToOutput()
        {
            var outboundMeta = TimeSeriesSmoothingModel.OutboundMeta;
            var outputReferenced = Context.GetFromCacheOrCreate(outboundMeta);


            var outputMeta = outboundMeta.GetReferencedAt(0);

            var outputDataObject = new CDataObject(outboundMeta.GetReferencedAt(0));


            var metaIndex = 0;


            // A bare year such as 2020 becomes 1 January 2020 before dates are generated.
            string lastdate = GetLastDate(lastDate);
            foreach (var field in destOutputFilePaths)
            {
                var fieldName = field.Key;

                var referencedIndex = outputMeta.GetReferencedIndex(fieldName);
                var referencedMeta = outputMeta.GetReferencedAt(referencedIndex);
                var fieldRef = new CDataObject(outputMeta.GetReferencedAt(referencedIndex));

                var dataTable = field.Value.ConvertCSVtoDataTable();
                // Without a confidence level the last four columns are dropped, for example 7
                // columns keep the first 3.
                var residualdatacols = TimeSeriesSmoothingModel.EnableConfidenceLevel ? dataTable.Columns.Count : dataTable.Columns.Count - 4;
                for (var row = 0; row < dataTable.Rows.Count; row++)
                {
                    var child = new CDataObject(referencedMeta.GetChildAt(0));

                    var values = TimeSeriesSmoothingModel.RoundToDecimals(dataTable.Rows[row].ItemArray.SubArray(0, residualdatacols));

                    // The first value is always replaced by the next generated date, so rows get
                    // consecutive dates from lastdate regardless of the CSV's own time value.
                    values[0] = GetNextDate(values, lastdate, TimeSeriesSmoothingModel.TimeFrequencyType);
                    child.SetValues(values);
                    fieldRef.Children[0].Add(child);
                    lastdate = values[0].ToString();
                }
                outputDataObject.SetReferenced(fieldRef, metaIndex);



                // Fitted and residual rows go into child collection 1, starting from column 1 of
                // that table.
                if (TimeSeriesSmoothingModel.FittedAndResidualValues)
                {
                    dataTable = destReportFittedResidualsFilePaths[fieldName].ConvertCSVtoDataTable();
                    GetDataFromTable(referencedMeta, dataTable, fieldRef, 1, 1, dataTable.Columns.Count - 1);
                    outputDataObject.SetReferenced(fieldRef, metaIndex);
                }
                // dataTable is the fitted/residuals table when that option is on, otherwise the
                // field's output table; an empty one attaches the message whose Field matches this
                // field's meta name.
                if (dataTable.Rows.Count == 0)
                {
                    var message = TimeSeriesSmoothingModel.FieldErrorMessages.Where(x => x.Field.Equals(fieldRef.Meta.Name)).FirstOrDefault();
                    fieldRef.Messages.Add(message.Message);
                }
                outputReferenced.SetReferenced(outputDataObject, 0);
                metaIndex++;
            }



            // Diagnostic tables fill successive child collections in order: diagnostics first,
            // then advanced diagnostics and parameters when enabled. With advanced diagnostics off
            // and parameters on, parameters go to child 1.
            var diagnosticsMeta = TimeSeriesSmoothingModel.OutboundMeta.GetReferencedAt(1);
            var diagnosticsRef = new CDataObject(outboundMeta.GetReferencedAt(1));
            var childIndex = 0;

            var dataTables = new List<DataTable>() { destDiagnosticsFilePath.ConvertCSVtoDataTable() };
            if (TimeSeriesSmoothingModel.AdvanceDiagnostics)
            {
                dataTables.Add(destAdvanceDiagnosticsFilePath.ConvertCSVtoDataTable());
            }
            if (TimeSeriesSmoothingModel.ParameterValues)
            {
                dataTables.Add(destParametersFilePath.ConvertCSVtoDataTable());
            }

            foreach (var diagnosticTable in dataTables)
            {
                GetDataFromTable(diagnosticsMeta, diagnosticTable, diagnosticsRef, childIndex, 0, diagnosticTable.Columns.Count);
                outputReferenced.SetReferenced(diagnosticsRef, 1);
                childIndex++;
            }

            // Fitted-and-forecast rows take the next free child collection and are skipped when
            // only simple moving averages are configured.
            if (TimeSeriesSmoothingModel.FittedAndForecastValues && !TimeSeriesSmoothingModel.HasSimpleMovingAveragesOnly)
            {
                var dataTable = destReportFittedForecastFilePath.ConvertCSVtoDataTable();

                for (var row = 0; row < dataTable.Rows.Count; row++)
                {
                    var child = new CDataObject(diagnosticsMeta.GetChildAt(childIndex));
                    // Values start at column 1, so values[0] comes from the CSV's second column.
                    var values = TimeSeriesSmoothingModel.RoundToDecimals(dataTable.Rows[row].ItemArray.SubArray(1, dataTable.Columns.Count - 1));
                    // Only missing dates (null, NA, NaN or NULL) are generated here; present dates
                    // are kept and still advance lastdate.
                    if (values[0] == null || (values[0] != null && IsNA(values[0])))
                    {
                        values[0] = GetNextDate(values, lastdate, TimeSeriesSmoothingModel.TimeFrequencyType);
                    }

                    child.SetValues(values);
                    diagnosticsRef.Children[childIndex].Add(child);
                    lastdate = values[0].ToString();
                }
                outputReferenced.SetReferenced(diagnosticsRef, 1);
            }

            // Completion is raised before the temp files are deleted.
            RaiseTaskCompleted(outputReferenced, false);
            DeleteFiles();
        }

        /// <summary>
        /// A string that parses as an integer is read as a year and returned as 1 January of it in
        /// the current culture's format; for example 2020 gives new DateTime(2020, 1,
        /// 1).ToString(). Any other string, including empty, is returned unchanged.
        /// </summary>
        private string GetLastDate(string lastdate)
        {
            int val;
            if (int.TryParse(lastdate, out val))
            {
                return new DateTime(val, 1, 1).ToString();
            }
            return lastdate;
        }

        /// <summary>
        /// Picks the offset-aware date step when the time field's type is DateTimeWithOffset, and
        /// reports a date out of range as an unsupported datetime.
        /// </summary>
        private object GetNextDate(object[] obj, string lastdate, TimeFrequency timeFrequencyType)
        {
            bool HasOffset(int index)
            {
                return TimeSeriesSmoothingModel.Layout.Fields[index].DataType == DataType.DateTimeWithOffset;
            }

            try
            {
                if (HasOffset(TimeSeriesSmoothingModel.Tindex))
                {
                    return StatObjectsExtensionMethods.GetNextDateOffset(obj, lastdate, timeFrequencyType).ToString();
                }
                else
                {
                    return StatObjectsExtensionMethods.GetNextDate(obj, lastdate, timeFrequencyType).ToString();
                }
            }
            catch (ArgumentOutOfRangeException e)
            {
                throw new CPException(Localizable.Messages.TimeSeriesSmoothingDatetimeNotSupported.Text, e);
            }
        }

        /// <summary>
        /// Matches are exact and case-sensitive, so na or nan do not count as missing.
        /// </summary>
        private bool IsNA(object v)
        {
            return v.ToString().Equals("NA") || v.ToString().Equals("NaN") || v.ToString().Equals("NULL");
        }

        /// <summary>
        /// Each table row becomes one rounded child in collection childindex of referenced, using
        /// the start and end passed to SubArray.
        /// </summary>
        private void GetDataFromTable(IMetaObject meta, DataTable table, CDataObject referenced, int childindex, int start, int end)
        {
            for (var row = 0; row < table.Rows.Count; row++)
            {
                var child = new CDataObject(meta.GetChildAt(childindex));

                child.SetValues(TimeSeriesSmoothingModel.RoundToDecimals(table.Rows[row].ItemArray.SubArray(start, end)));
                referenced.Children[childindex].Add(child);
            }
        }

        /// <summary>
        /// double.Parse uses the current culture, so decimal separators must match it; any parse
        /// failure is reported with the model name and the field's name.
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
                var fieldName = TimeSeriesSmoothingModel.Layout.Fields[index].Name;
                var message = TimeSeriesSmoothingModel.Name + ": " + Localizable.Messages.AnalyticsNonNumericData.Text;
                throw new CPException(string.Format(message, fieldName), e.InnerException);
            }
        }

        /// <summary>
        /// Each temp file is removed only if it exists, so cleanup also works after a partial run;
        /// the base class then cleans up its own files.
        /// </summary>
        protected override void DeleteFiles()
        {

            if (File.Exists(destAdvanceDiagnosticsFilePath))
            {
                FilePath.DeleteFile(destAdvanceDiagnosticsFilePath);
            }
            if (File.Exists(destParametersFilePath))
            {
                FilePath.DeleteFile(destParametersFilePath);
            }
            if (File.Exists(destDiagnosticsFilePath))
            {
                FilePath.DeleteFile(destDiagnosticsFilePath);
            }

            for (var i = 0; i < TimeSeriesSmoothingModel.Layout.Fields.Count; i++)
            {
                var fieldName = TimeSeriesSmoothingModel.Layout.Fields[i].Name;
                if (destOutputFilePaths.ContainsKey(fieldName) && File.Exists(destOutputFilePaths[fieldName]))
                {
                    FilePath.DeleteFile(destOutputFilePaths[fieldName]);
                }
                if (destReportFittedResidualsFilePaths.ContainsKey(fieldName) && File.Exists(destReportFittedResidualsFilePaths[fieldName]))
                {
                    FilePath.DeleteFile(destReportFittedResidualsFilePaths[fieldName]);
                }
            }
            if (File.Exists(destArgumentFilePath))
            {
                FilePath.DeleteFile(destArgumentFilePath);
            }
            base.DeleteFiles();
        }
    }
}
