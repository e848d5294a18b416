/*
 * Value type describing a loop: its source type, an optional step and iteration cap, and an
 * optional data source name or Python code for the while and for-each forms. The constructor sets
 * only the source type, so every other member stays null.
 */
namespace Selmerel.DataContracts
{
    /// <summary>
    /// Structure to hold loop configuration
    /// </summary>
    public struct LoopConfiguration
    {
        public string LoopSourceType { get; set; }
        public int? IncrementBy { get; set; }
        public int? MaxIterations { get; set; }
        public string? DataSourceName { get; set; }
        public string? WhilePythonCode { get; set; }
        public string? ForEachPythonCode { get; set; }

        public LoopConfiguration(string loopSourceType)
        {
            LoopSourceType = loopSourceType;
        }
    }
}
