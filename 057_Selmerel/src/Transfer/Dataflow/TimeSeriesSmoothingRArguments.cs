/*
 * Holds the settings for the time series smoothing R script and passes them to it through a JSON
 * file. CreateArguments copies values from a DataflowItemDataTimeSeriesSmoothing. ToString then
 * writes the JSON to ArgumentFilePath and returns the script path followed by the quoted file
 * path, which RExecuterBase.RunProcess uses as the process arguments. CreateArguments must run
 * first. OutputFilePaths, FittedAndResidualsFilePaths and the path fields must be filled by the
 * caller, because nothing here assigns them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow
{
    public class TimeSeriesSmoothingRArguments : RArgumentsBase
    {
        public int OutofSamplePeriodCount;

        public double ConfidenceLevelLower;

        public double ConfidenceLevelUpper;

        public int Tindex;
        
        public int TimeFrequency;

        public string ArgumentFilePath;

        public string DiagnosticsFilePath;

        public DataflowItemDataTimeSeriesSmoothing ItemData;

        public bool ReportFittedAndForecastValues;

        public bool ReportFittedAndResidualValues;

        public string VisualizationType;

        public string AdvanceDiagnosticsFilePath;

        public string FittedAndForecastFilePath;

        /// <summary>
        /// Keyed by field name, it must hold every key that OutputFilePaths holds, since the JSON
        /// writer looks each one up directly.
        /// </summary>
        public Dictionary<string, string> FittedAndResidualsFilePaths;

        public string GraphFilePath;

        /// <summary>
        /// Keyed by field name; only fields present here are written to the JSON.
        /// </summary>
        public Dictionary<string, string> OutputFilePaths;

        public string ParametersFilePath;

        public bool ReportAdvanceDiagnostics;

        public bool ReportParameterValues;

        public bool HasSimpleMovingAverageOnly;

        public override void CreateArguments(DataflowItemDataMultiGroupTransformation itemdata)
        {
            // The cast requires the smoothing model; any other model type throws
            // InvalidCastException.
            ItemData = (DataflowItemDataTimeSeriesSmoothing)itemdata;
            Tindex = ItemData.Tindex;
            OutofSamplePeriodCount = ItemData.OutofSamplePeriodCount;
            ConfidenceLevelLower = ItemData.ConfidenceLevelLower;
            ConfidenceLevelUpper = ItemData.ConfidenceLevelUpper;
            HasSimpleMovingAverageOnly = ItemData.HasSimpleMovingAveragesOnly;

            try
            {
                // A failure here is rethrown as a CPException prefixed with the item name; only
                // the message is kept, not the original exception.
                TimeFrequency = GetTimeFrequency(ItemData.TimeFrequencyType, ItemData.Name);
            }
            catch (Exception ex)
            {
                var message = ItemData.Name + ": " +ex.Message;
                throw new CPException(message);
            }
            
            // Visualize mode always reports both value sets, overriding the user's choices; any
            // other preview type uses them as set.
            if (ItemData.previewType == Visualization.StatsPreviewType.Visualize)
            {
                ReportFittedAndForecastValues = true;
                ReportFittedAndResidualValues = true;
            }
            else
            {
                ReportFittedAndForecastValues = ItemData.FittedAndForecastValues;
                ReportFittedAndResidualValues = ItemData.FittedAndResidualValues;
            }
            ReportAdvanceDiagnostics = ItemData.AdvanceDiagnostics;
            ReportParameterValues = ItemData.ParameterValues;
            // Stored as the enum member's name and written unescaped into the JSON.
            VisualizationType = Convert.ToString(ItemData.previewType);
            // Set before the base call, which runs last.
            RScriptResourceName = "TimeSeriesSmoothing.R";

            base.CreateArguments(itemdata);
        }

        /// <summary>
        /// The argument file is rewritten on every call with the current values. Example: with
        /// ArgumentFilePath C:\t\a.json it returns the script path, a space, and C:\t\a.json in
        /// double quotes.
        /// </summary>
        public override string ToString()
        {
            CreateArgumentsJSON();
            return $"{RScriptPath} " + $"\"{ArgumentFilePath}\"";
        }

        /// <summary>
        /// The JSON is built by hand. Quotes and backslashes in paths and field names are escaped
        /// before they reach the file. Booleans are written as the strings
        /// "True"/"False".
        /// </summary>
        private void CreateArgumentsJSON()
        {
            // Numbers are written without quotes, and the two confidence levels use the invariant
            // culture, so 0.95 never becomes "0,95" under a comma-decimal culture.
            var argumentsJSON = "{\n" + $"\"Tindex\": {Tindex},\n" + $"\"SourceFilePath\": \"{EscapeJson(SourceFilePath)}\",\n" +
                                $"\"DiagnosticsFilePath\": \"{EscapeJson(DiagnosticsFilePath)}\",\n" + $"\"ReportFittedAndResiduals\": \"{ReportFittedAndResidualValues}\",\n" +
                                $"\"ReportFittedAndForecast\": \"{ReportFittedAndForecastValues}\",\n" + $"\"FittedAndForecastFilePath\": \"{EscapeJson(FittedAndForecastFilePath)}\",\n" +
                                $"\"ReportAdvanceDiagnostics\": \"{ReportAdvanceDiagnostics}\",\n" + $"\"AdvanceDiagnosticsFilePath\": \"{EscapeJson(AdvanceDiagnosticsFilePath)}\",\n" +
                                $"\"ReportParameterValues\": \"{ReportParameterValues}\",\n" + $"\"GraphFilePath\": \"{EscapeJson(GraphFilePath)}\",\n" +
                                $"\"ParametersFilePath\": \"{EscapeJson(ParametersFilePath)}\",\n" + $"\"TimeFrequency\": {TimeFrequency},\n" +
                                $"\"OutofSamplePeriodCount\": {OutofSamplePeriodCount},\n" + $"\"ConfidenceLevelLower\": {ConfidenceLevelLower.ToString(CultureInfo.InvariantCulture)},\n" +
                                $"\"ConfidenceLevelUpper\": {ConfidenceLevelUpper.ToString(CultureInfo.InvariantCulture)},\n" + $"\"VisualizationType\": \"{VisualizationType}\",\n" +
                                $"\"HasSimpleMovingAverageOnly\": \"{HasSimpleMovingAverageOnly}\",\n" + $"\"FieldProperties\": [\n";

            // The writer is disposed before the file stream at the end of the method, which
            // flushes the text into the file before ToString returns.
            using var fileStream = CPFileStream.CreateWrite(ArgumentFilePath);
            using var stream = new StreamWriter(fileStream);
            stream.Write(argumentsJSON);
            int count = 0;
            foreach (var pair in ItemData.FieldSmoothingProperties)
            {
                if (OutputFilePaths.ContainsKey(pair.Key))
                {
                    // The comma is written before every entry but the first, so commas fall only
                    // between the entries actually written. For example, with 3 fields all
                    // written, commas follow the first and second entries only.
                    if (count > 0)
                    {
                        stream.Write(",\n");
                    }
                    count++;
                    stream.Write("{\n");
                    var outputFilePath =  OutputFilePaths[pair.Key];
                    var fittedAndResidualsFilePath = FittedAndResidualsFilePaths[pair.Key];
                    // pair.Value is inserted as is, so it must already be one or more valid JSON
                    // members; the field name and both paths are escaped.
                    argumentsJSON = $"\"FieldName\": \"{EscapeJson(pair.Key)}\",\n" + $"{pair.Value},\n" + $"\"OutputFilePath\": \"{EscapeJson(outputFilePath)}\",\n" + $"\"FittedAndResidualsFilePath\": \"{EscapeJson(fittedAndResidualsFilePath)}\"\n";
                    stream.Write(argumentsJSON);
                    stream.Write("}\n");
                }
            }

            // Closes the FieldProperties array and the outer object; with no matching fields, the
            // array is written empty.
            stream.Write("]\n}\n");
        }

        /// <summary>
        /// Backslashes are doubled before quotes are escaped, so the backslash added for a quote is
        /// not doubled again: C:\a"b becomes C:\\a\"b. Null stays null, which the interpolation
        /// writes as an empty string.
        /// </summary>
        private static string EscapeJson(string value)
        {
            return value?.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }
    }
}
