/*
 * Holds a flow's update type with its running and error node names.
 */
namespace Selmerel.Transfer.AiAgent
{
    public class FlowMonitoringUpdate
    {
        public string FlowName { get; set; }
        public string FlowPath { get; set; }
        public UpdateType Type { get;  set; }
        /// <summary>
        /// Both lists start empty, so readers need no null check unless a list is replaced.
        /// </summary>
        public List<string> RunningNodes { get; set; } = new List<string>();
        public List<string> ErrorNodes { get; set; } = new List<string>();
    }
}
