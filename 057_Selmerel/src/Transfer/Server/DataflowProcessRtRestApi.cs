using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Server
{
    /// <summary>
    /// Inherits the DataflowProcessRT class
    /// </summary>
    internal class DataflowProcessRtRestApi : DataflowProcessRt
    {
        /// <summary>
        /// Creates new dbflow object
        /// </summary>
        public DataflowProcessRtRestApi(IServerComponentHost host, Job job)
            : base(host, job)
        {
        }

        /// <summary>
        /// Creates the pipeline by initializing new Rest Api pipeline
        /// </summary>
        /// <param name="chain">Dataflow chain</param>
        /// <returns>Dataflow pipeline base</returns>
        protected override DataflowPipelineBase CreatePipeline(DataflowChain chain)
        {
            // Passes null as monitoring info when MonitoringInfo is not a DataflowMonitoringInfo,
            // because the "as" cast yields null instead of throwing.
            return new DataflowPipelineRtRestApi(Host,
                MonitoringInfo as DataflowMonitoringInfo
                , Job, Id, chain);
        }
    }
}
