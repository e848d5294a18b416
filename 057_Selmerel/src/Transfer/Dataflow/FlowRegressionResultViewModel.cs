/*
 * Display-only models for a regression result view, all values held as strings. There is one row
 * per action with its result and both profile names. Under each row hang monitoring timings per
 * regression side and record-level baseline-versus-current value differences. ObservableCollection
 * lets bound views follow items as they are added or removed.
 */
using Selmerel.Core;
using System.Collections.ObjectModel;
namespace Selmerel.Transfer.Dataflow
{
    public class FlowRegressionResultViewModel
    {
        public string Action { get; set; }
        public string RegressionResult { get; set; }
        public string BaselineProfile { get; set; }
        public string CurrentProfile { get; set; }
        public ObservableCollection<FlowMonitoringInfoViewModel> FlowMonitoringInfos { get; set; }
        public ObservableCollection<DataValidationChildViewModel> DataValidationChildren { get; set; }
    }

    public class FlowMonitoringInfoViewModel
    {
        public string RegressionType { get; set; }
        public string Input { get; set; }

        public string Output { get; set; }

        public string Error { get; set; }

        public string Time { get; set; }

        public string Sec { get; set; }

        public string IntTime { get; set; }
    }

    public class DataValidationChildViewModel
    {
        /// <summary>
        /// One differing cell: record, column and both values.
        /// </summary>
        public string RecordNumber { get; set; }
        public string RecordColumn { get; set; }
        public string RecordBaselineValue { get; set; }
        public string RecordCurrentValue { get; set; }
    }
}
