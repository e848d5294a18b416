namespace Selmerel.Core
{
    /// <summary>
    /// Class to monitor Ai tool run.
    /// </summary>
    public class AiToolFlowMonitoringInfo : FlowMonitoringInfoBase
    {
        /// <summary>Default constructor</summary>
        public AiToolFlowMonitoringInfo()
        {
        }
        
    }
}
