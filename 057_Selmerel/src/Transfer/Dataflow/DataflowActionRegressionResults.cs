/*
 * Holds the regression outcome of one flow action. It keeps the paths of the baseline and current
 * profiles, the preview files, the preview error files and the diff and trace files, along with
 * result types and record-level error records. Name is the key under which NamedObjectList stores
 * it. The preview builder looks up an entry by action name and fills in its preview and diff
 * paths.
 */
using System.Xml.Serialization;
using Selmerel.Core;
using Newtonsoft.Json;
namespace Selmerel.Transfer.Dataflow
{
    public class DataflowActionRegressionResults : INamed
    {
        public readonly TraceItemList TraceItems = new TraceItemList();

        /// <summary>
        /// Keeps the host and builds a TraceHelper on it.
        /// </summary>
        public DataflowActionRegressionResults(IServerComponentHost host)
        {
            Host = host;
            Trace = new TraceHelper(host);
        }

        /// <summary>
        /// Leaves Host and Trace null.
        /// </summary>
        public DataflowActionRegressionResults()
        { }

        IServerComponentHost Host { get; }

        public string BaselineProfilePath { get; set; }

        public string CurrentProfilePath { get; set; }

        public string BaselinePreviewErrorFilePath { get; set; }

        public string CurrentPreviewErrorFilePath { get; set; }

        public string BaselinePreviewFilePath { get; set; }

        public string CurrentPreviewFilePath { get; set; }

        public string PreviewDiffFilePath { get; set; }

        public string BaselineRunToPreviewDiffFilePath { get; set; }

        public string CurrentRunToPreviewDiffFilePath { get; set; }

        public string DiffFilePath { get; set; }

        public string TraceFilePath { get; set; }

        public DataflowActionRegressionResultType ResultType { get; set; }

        public DataflowActionRegressionResultType RecordLevelResultType { get; set; }

        public TraceHelper Trace { get; }

        public RegressionDataValidatorErrorRecordList ErrorRecords = new RegressionDataValidatorErrorRecordList();

        public string Name { get; set; }
    }

    /// <summary>
    /// Indexed by action name; PreviewRegressionBuilderAction reads Actions[actionName] to find the
    /// entry it writes to.
    /// </summary>
    public class DataflowActionRegressionResultList : NamedObjectList<DataflowActionRegressionResults>
    { }

    public class DataflowRegressionResultList : NamedObjectList<DataflowRegressionResults>
    { }
}
