using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Selmerel.DataTransfer
{
    /// <summary>
    /// Level is Success or Error for function execution entries, matching the tool response.
    /// </summary>
    public class McpTestLogEntry
    {
        public DateTime Timestamp { get; set; }
        public string TestCaseName { get; set; }
        public string Action { get; set; }
        public string Message { get; set; }
        public McpTestLogLevel Level { get; set; }
        public string Details { get; set; }
        
        /// <summary>
        /// Raw output data from function execution, typically in JSON format
        /// </summary>
        public string RawOutput { get; set; }
        
        /// <summary>
        /// Indicates if this log entry has raw output data
        /// </summary>
        public bool HasRawOutput => !string.IsNullOrEmpty(RawOutput);
    }

    /// <summary>
    /// IsRunning is cleared when the run ends; CurrentTestIndex is one-based.
    /// </summary>
    public class McpTestExecutionState
    {
        public bool IsRunning { get; set; }
        public int CurrentTestIndex { get; set; }
        public int TotalTests { get; set; }
        public DateTime StartTime { get; set; }
        public List<McpTestLogEntry> LogEntries { get; set; } = new List<McpTestLogEntry>();
    }
}
