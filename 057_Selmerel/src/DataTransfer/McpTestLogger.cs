/*
 * Builds McpTestLogEntry objects for four levels without storing or writing them; callers decide
 * what to do with each entry returned.
 */
using System;

namespace Selmerel.DataTransfer
{
    public class McpTestLogger
    {
        public McpTestLogEntry LogInfo(string message)
        {
            return CreateLogEntry(message, McpTestLogLevel.Info);
        }

        public McpTestLogEntry LogWarning(string message)
        {
            return CreateLogEntry(message, McpTestLogLevel.Warning);
        }

        public McpTestLogEntry LogError(string message)
        {
            return CreateLogEntry(message, McpTestLogLevel.Error);
        }

        public McpTestLogEntry LogSuccess(string message)
        {
            return CreateLogEntry(message, McpTestLogLevel.Success);
        }

        private McpTestLogEntry CreateLogEntry(string message, McpTestLogLevel level)
        {
            // Every entry gets the current local time and the fixed Action "Execution";
            // TestCaseName, Details and RawOutput stay null, so HasRawOutput is false.
            return new McpTestLogEntry
            {
                Timestamp = DateTime.Now,
                Message = message,
                Level = level,
                Action = "Execution"
            };
        }
    }
}
