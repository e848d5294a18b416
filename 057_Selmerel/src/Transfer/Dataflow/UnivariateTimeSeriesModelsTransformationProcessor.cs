/*
 * Fits univariate time series models by running an R script through
 * UnivariateTimeSeriesModelsRExecutor and turns the script's CSV results into an output object
 * tree. The input CSV path is handed to the base and later passed to R as SourceFilePath. For each
 * record, PostProcessing checks that the Y value is numeric, tracks the longest unbroken run of
 * non-null Y values and remembers the record's time value. EndOfInput closes the final run and
 * passes the temp file paths, the run's start index and the null treatment to R. AssignOutput then
 * reads the CSV files named in those arguments, builds the model and diagnostics objects, raises
 * the result and deletes the temp files.
 */
using System;
using System.IO;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Debug = System.Diagnostics.Debug;

namespace Selmerel.Transfer.Dataflow
{
    internal class UnivariateTimeSeriesModelsTransformationProcessor : RScriptProcessor
    {
        /// <summary>
        /// Each instance gets its own set of temp paths in the constructor. DeleteFiles removes
        /// whichever of them exist.
        /// </summary>
        private readonly string destAdvanceDiagnosticsFilePath;
        private readonly string destEstimatesFilePath;
        private readonly string destForecastFilePath;
        private readonly string destReportFitResFilePath;
        private readonly string destSummaryFilePath;
        private readonly string tempRDSModelFilePath;

        private readonly DataflowItemDataUnivariateTimeSeriesModels UnivariateTimeSeriesModel;
        /// <summary>
        /// currentSequence counts consecutive non-null Y values. longestSequence and longestIndex
        /// hold the best run found so far and where it starts.
        /// </summary>
        private int currentSequence;
        private int longestIndex;
        private int longestSequence;
        /// <summary>
        /// This holds the time text of the latest record seen, whether or not its Y was null. It
        /// anchors the forecast dates.
        /// </summary>
        private string lastDate = string.Empty;

        public UnivariateTimeSeriesModelsTransformationProcessor(
            DataflowRuntimeContext context,
            DataflowItemDataUnivariateTimeSeriesModels univariateTimeSeriesModel)
            : base(context, univariateTimeSeriesModel,
                TempFileManager.GetTempFileName("Input", "csv")
            )
        {
            RExecuter = new UnivariateTimeSeriesModelsRExecutor();
            UnivariateTimeSeriesModel = univariateTimeSeriesModel;
            Context = context;
            destForecastFilePath = TempFileManager.GetTempFileName("Point_Forecast", "csv");
            destReportFitResFilePath = TempFileManager.GetTempFileName("Report", "csv");
            destSummaryFilePath = TempFileManager.GetTempFileName("Summary", "csv");
            destEstimatesFilePath = TempFileManager.GetTempFileName("Estimates", "csv");
            destAdvanceDiagnosticsFilePath = TempFileManager.GetTempFileName("AdvanceDiagnostics", "csv");
            tempRDSModelFilePath = TempFileManager.GetTempFileName("Model_Path", "rds");
        }

        /// <summary>
        /// Returning true allows null values. PostProcessing treats a null Y as a break in the
        /// current run.
        /// </summary>
        protected override bool AllowsNulls
        {
            get { return true; }
        }

        protected override RecordObject PostProcessing(object[] obj, RecordObject processed)
        {
            var index = UnivariateTimeSeriesModel.Yindex;
            // The type check comes first, so a non-numeric Y throws before it is counted as part
            // of a run.
            ValidateDataType(obj, index);
            if (obj[index] != null)
            {
                currentSequence += 1;
            }
            else
            {
                // A null closes the current run, so it is compared with the best run before the
                // counter resets.
                CheckLongestSequence();
                currentSequence = 0;
            }

            lastDate = obj[UnivariateTimeSeriesModel.Tindex].ToString();

            return processed;
        }

        /// <summary>
        /// A strict greater-than means a tie keeps the earlier run. The start index is RecordCount
        /// minus the run length: a run of 4 checked when RecordCount is 10 gives an index of 6.
        /// </summary>
        private void CheckLongestSequence()
        {
            if (currentSequence > longestSequence)
            {
                longestSequence = currentSequence;
                longestIndex = RecordCount - currentSequence;
            }
        }

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            if (ProcessInvoked)
            {
                // A run that reaches the end of input has no null to close it, so it is checked
                // here. Without this call, a trailing run could never become the longest.
                CheckLongestSequence();
            }
            var arguments = new UnivariateTimeSeriesModelsRArguments
            {
                SourceFilePath = SourceFilePath,
                ForecastFilePath = destForecastFilePath,
                ReportFitResFilePath = destReportFitResFilePath,
                SummaryFilePath = destSummaryFilePath,
                EstimatesFilePath = destEstimatesFilePath,
                AdvanceDiagnosticsFilePath = destAdvanceDiagnosticsFilePath,
                RDSModelTempFilePath = tempRDSModelFilePath,
                LongestSequenceIndex = longestIndex,
                NullTreatment = UnivariateTimeSeriesModel.NullTreatType
            };
            // The base overload receives the assembled arguments.
            EndOfInput(arguments);
        }

        protected override void AssignOutput()
        {
            System.Data.DataTable summary = null;
            System.Data.DataTable estimates = null;
            System.Data.DataTable report = null;
            System.Data.DataTable forecast = null;
            System.Data.DataTable advanceDiagnostics = null;

            // Each table is read only when its report option is on and stays null otherwise.
            if (UnivariateTimeSeriesModel.ReportSummary)
            {
                summary = destSummaryFilePath.ConvertCSVtoDataTable();
                estimates = destEstimatesFilePath.ConvertCSVtoDataTable();
            }

            if (UnivariateTimeSeriesModel.FittedAndResidualValues)
            {
                report = destReportFitResFilePath.ConvertCSVtoDataTable();
            }

            if (UnivariateTimeSeriesModel.PointForecast)
            {
                forecast = destForecastFilePath.ConvertCSVtoDataTable();
            }

            if (UnivariateTimeSeriesModel.AdvanceDiagnostics)
            {
                advanceDiagnostics = destAdvanceDiagnosticsFilePath.ConvertCSVtoDataTable();
            }

            var outbound = UnivariateTimeSeriesModel.OutboundMeta;
            // Referenced slot 0 of the outbound meta is the model shape and slot 1 is the
            // diagnostics shape.
            var arimaObj = outbound.GetReferencedAt(0);
            var diagnosticsObj = outbound.GetReferencedAt(1);

            var output = Context.GetFromCacheOrCreate(outbound);
            var modelObj = new CDataObject(arimaObj);

            // With more than two fields, the model is passed on as the path of the saved RDS file.
            // Otherwise the first summary row and each estimates row are rounded and embedded as
            // child objects.
            if (UnivariateTimeSeriesModel.FieldCount > 2)
            {
                modelObj.SetValue(0, tempRDSModelFilePath);
                output.SetReferenced(modelObj);
            }
            else
            {
                var estObj = new CDataObject(arimaObj.GetReferencedAt(0));
                // The first CSV column is dropped, so only the values after it are rounded and
                // assigned.
                var summaryObj = UnivariateTimeSeriesModel.
                    RoundToDecimals(summary.Rows[0].ItemArray.SubArray(1, summary.Columns.Count - 1));
                estObj.SetValues(summaryObj);

                for (var i = 0; i < estimates.Rows.Count; i++)
                {
                    var temp = new CDataObject(arimaObj.GetReferencedAt(0).GetChildAt(0));
                    var coefficients = UnivariateTimeSeriesModel.
                        RoundToDecimals(estimates.Rows[i].ItemArray.SubArray(1, estimates.Columns.Count - 1));

                    temp.SetValues(coefficients);
                    estObj.Children[0].Add(temp);
                }

                modelObj.SetReferenced(estObj);
                output.SetReferenced(modelObj);
            }

            // position selects the child of the diagnostics object for each section. It advances
            // only after an enabled section, so sections are packed in the order forecast,
            // advanced diagnostics, then fitted and residuals. With forecasts off and advanced
            // diagnostics on, for example, advanced diagnostics go to child 0 and fitted values to
            // child 1.
            var obj = new CDataObject(diagnosticsObj);
            var position = 0;

            // Dynamically assign properties
            if (UnivariateTimeSeriesModel.ReportSummary && UnivariateTimeSeriesModel.FieldCount > 2)
            {
                var tempObj = new CDataObject(diagnosticsObj.GetReferencedAt(0));
                var summaryObj = UnivariateTimeSeriesModel.
                    RoundToDecimals(summary.Rows[0].ItemArray.SubArray(1, summary.Columns.Count - 1));

                tempObj.SetValues(summaryObj);

                for (var i = 0; i < estimates.Rows.Count; i++)
                {
                    var temp = new CDataObject(diagnosticsObj.GetReferencedAt(0).GetChildAt(0));
                    var coefficients = UnivariateTimeSeriesModel.RoundToDecimals(
                        estimates.Rows[i].ItemArray.SubArray(1, estimates.Columns.Count - 1));

                    temp.SetValues(coefficients);

                    tempObj.Children[0].Add(temp);
                }

                obj.SetReferenced(tempObj);
            }

            if (UnivariateTimeSeriesModel.PointForecast)
            {
                for (var i = 0; i < forecast.Rows.Count; i++)
                {
                    var temp = new CDataObject(diagnosticsObj.GetChildAt(position));
                    // Forecast rows keep every column, unlike the other sections. Their first
                    // value is then overwritten with a date.
                    var forecastValues = UnivariateTimeSeriesModel.RoundToDecimals(forecast.Rows[i].ItemArray);

                    // convert ts objects to .NET date format
                    forecastValues[0] = GetNextDate(forecastValues,
                        lastDate, UnivariateTimeSeriesModel.TimeFrequencyType, i + 1);
                    temp.SetValues(forecastValues);
                    obj.Children[position].Add(temp);
                }

                position++;
            }

            if (UnivariateTimeSeriesModel.AdvanceDiagnostics)
            {
                foreach (System.Data.DataRow item in advanceDiagnostics.Rows)
                {
                    var temp = new CDataObject(diagnosticsObj.GetChildAt(position));
                    var forecastValues = UnivariateTimeSeriesModel.RoundToDecimals(
                        item.ItemArray.SubArray(1, advanceDiagnostics.Columns.Count - 1));
                    temp.SetValues(forecastValues);
                    obj.Children[position].Add(temp);
                }

                position++;
            }

            if (UnivariateTimeSeriesModel.FittedAndResidualValues)
            {
                for (var i = 0; i < report.Rows.Count; i++)
                {
                    var temp = new CDataObject(diagnosticsObj.GetChildAt(position));
                    var reports = UnivariateTimeSeriesModel.RoundToDecimals(
                        report.Rows[i].ItemArray.SubArray(1, report.Columns.Count - 1));
                    temp.SetValues(reports);
                    obj.Children[position].Add(temp);
                }
            }

            // The diagnostics object goes into referenced slot 1 before the output is raised.
            output.SetReferenced(obj, 1);
            RaiseTaskCompleted(output);

            // The temp files are deleted only after every table has been read into memory and the
            // output raised.
            DeleteFiles();
        }

        private void ValidateDataType(object[] obj, int index)
        {
            // A null Y passes unchecked. Only non-null values must parse as double, and a failure
            // is rethrown with the localized message and the parse error as inner exception.
            if (obj[index] != null)
            {
                try
                {
                    double.Parse(obj[index].ToString());
                }
                catch (Exception ex)
                {
                    throw new Exception(Messages.TimeSeriesSmoothingInvalidFieldDataType.Text, ex);
                }
            }
        }

        protected override void DeleteFiles()
        {
            // Each file is checked for existence first, since sections that were turned off may
            // never have produced their file.
            if (File.Exists(destForecastFilePath))
            {
                FilePath.DeleteFile(destForecastFilePath);
            }

            if (File.Exists(destReportFitResFilePath))
            {
                FilePath.DeleteFile(destReportFitResFilePath);
            }

            if (File.Exists(destSummaryFilePath))
            {
                FilePath.DeleteFile(destSummaryFilePath);
            }

            if (File.Exists(destEstimatesFilePath))
            {
                FilePath.DeleteFile(destEstimatesFilePath);
            }

            if (File.Exists(destAdvanceDiagnosticsFilePath))
            {
                FilePath.DeleteFile(destAdvanceDiagnosticsFilePath);
            }

            if (File.Exists(tempRDSModelFilePath))
            {
                FilePath.DeleteFile(tempRDSModelFilePath);
            }

            // The base class then runs its own cleanup.
            base.DeleteFiles();
        }
    }
}
