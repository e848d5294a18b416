/*
 * Top-level regression result for one dataflow file. It holds the per-action results, run metadata
 * and the baseline and current errors. It is stored and read as XML through XmlConverter.
 * AddFormat sends formatted detail lines to TraceWriter, which is kept out of both XML and JSON
 * serialization and starts as TraceWriter.Null.
 */
using System;
using System.Xml.Serialization;
using Selmerel.Core;
using Newtonsoft.Json;
namespace Selmerel.Transfer.Dataflow
{
    public class DataflowRegressionResults : INamed
    {
        [XmlIgnore]
        [JsonIgnore]
        public TraceWriter TraceWriter = TraceWriter.Null;

        public DataflowActionRegressionResultList Actions { get; } = new DataflowActionRegressionResultList();

        public string ProductVersion { get; set; }

        public DateTime Started { get; set; }

        public string DataflowFilePath { get; set; }

        public ErrorInfo BaselineError { get; set; }

        public ErrorInfo CurrentError { get; set; }

        public DataflowRegressionResultTypes ResultType { get; set; }

        public string Name { get; set; }

        public string GetErrorMessageText(RegressionType regressionType)
        {
            // Only RegressionType.Baseline reads BaselineError; any other value reads
            // CurrentError.
            var error = regressionType == RegressionType.Baseline ? BaselineError : CurrentError;
            return error == null ? string.Empty : error.Message;
        }

        /// <summary>
        /// Any failure, whether a missing file, bad XML or a wrong type, yields null rather than an
        /// exception, so callers must check for null.
        /// </summary>
        public static DataflowRegressionResults Load(string filePath)
        {
            try
            {
                return (DataflowRegressionResults)XmlConverter.XmlFileToClassObject(filePath, typeof(DataflowRegressionResults));
            }
            catch
            {
                return null;
            }
        }

        public void Save(string filePath)
        {
            XmlConverter.ClassObjectToXmlFile(this, filePath);
        }

        /// <summary>
        /// string.Format throws if the text refers to more arguments than are passed.
        /// </summary>
        public void AddFormat(string text, params object[] args)
        {
            TraceWriter.WriteJobTrace(string.Format(text, args), TraceSeverity.Info, TraceEvent.RegressionDetail);
        }
    }
}
