using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Workflow item data that builds an output object.
    /// </summary>
    public interface IWorkflowItemData: IFlowItemData, IEntityNamed, INamed, ICloneable, IHasFilePaths, ISupportsLineage
    {
        /// <summary>
        /// Metadata of the output.
        /// </summary>
        IMetaObject OutboundMeta { get; }

        /// <summary>
        /// Type of the output object.
        /// </summary>
        Type OutboundType { get; }

        /// <summary>
        /// Method should call custom actions and return collection of items for all actions
        /// </summary>
        /// <param name="info">ITaskMonitoringInfo that holds information about the current runtime environment</param>
        object CreateOutput(ITaskMonitoringInfo info);

        
    }
}
