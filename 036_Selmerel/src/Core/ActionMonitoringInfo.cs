using System;
using System.Collections.Generic;

namespace Selmerel.Core
{
    /// <summary>
    /// Monitor progress of a flow action.
    /// </summary>
    [Serializable()]
    [System.Diagnostics.DebuggerDisplay("{GetType()} {Name} Input={InputCount}, Processed={ProcessedCount} ")]
    public class ActionMonitoringInfo
    {
        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        public ActionMonitoringInfo() { }

        /// <summary>
        /// Constructs a new instance with the action name.
        /// </summary>
        /// <param name="actionName">Name of the action being monitored.</param>
        public ActionMonitoringInfo(string actionName)
        {
            Name = actionName;
        }

        /// <summary>
        /// Name of the action being monitored.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Number of records incoming to the action.
        /// </summary>
        public int InputCount { get; set; }

        /// <summary>
        /// Number of records processed by the action so far.
        /// </summary>
        public int ProcessedCount { get; set; }

        /// <summary>
        /// Number of rows with errors by the action.
        /// </summary>
        public int ErrorCount { get; set; }

        /// <summary>
        /// Number of records with warns by the action.
        /// </summary>
        public int WarningCount { get; set; }

        /// <summary>
        /// Gets or sets the state value to indicate if the action is completed.
        /// </summary>
        public bool IsCompleted { get; set; }

        /// <summary>
        /// Time, in ticks, taken to initialize operations of this action.
        /// </summary>
        public long InitalizeTimeTicks { get; set; }

        /// <summary>
        /// Time, in ticks, the action took to run.
        /// </summary>
        public long TimeTakenTicks { get; set; }

        /// <summary>
        /// Hidden actions are still listed when the mail body builds its table, because that table
        /// does not check this flag.
        /// </summary>
        public bool IsHidden { get; set; }
    }

    /// <summary>
    /// List of ActionMonitoringInfo entities.
    /// </summary>
    [Serializable()]
    public class ActionMonitoringInfoList : List<ActionMonitoringInfo>
    {
        /// <summary>Default constructor.</summary>
        public ActionMonitoringInfoList()
        {
        }
    }
}
