/*
 * Payloads for the engine's events: progress, raised before each case with a 1-based index, and
 * completion, carrying the final state and wall-clock duration.
 */
using System;

namespace Selmerel.DataTransfer
{
    public class McpTestExecutionProgressEventArgs : EventArgs
    {
        public int CurrentTestIndex { get; set; }
        public int TotalTests { get; set; }
        public McpTestCase CurrentTestCase { get; set; }
    }

    public class McpTestExecutionCompletedEventArgs : EventArgs
    {
        public McpTestExecutionState ExecutionState { get; set; }
        public TimeSpan Duration { get; set; }
    }
}
