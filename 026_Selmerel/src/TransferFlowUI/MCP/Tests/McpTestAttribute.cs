/*
 * Marks a test method with two optional file names, DataflowOracleFileName and
 * StartingDataflowFileName, which are set once through the constructor.
 */
using System;

namespace Selmerel.TransferFlowUI.MCP.Tests
{
    [AttributeUsage(AttributeTargets.Method)]
    public class McpTestAttribute : Attribute
    {
        public string DataflowOracleFileName { get; }
        public string StartingDataflowFileName { get; }

        /// <summary>
        /// Both arguments default to null, so either one may be omitted.
        /// </summary>
        public McpTestAttribute(string dataflowOracleFileName = null, string startingDataflowFileName = null)
        {
            DataflowOracleFileName = dataflowOracleFileName;
            StartingDataflowFileName = startingDataflowFileName;
        }
    }
}
