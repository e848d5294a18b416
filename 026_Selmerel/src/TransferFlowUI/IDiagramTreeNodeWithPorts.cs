/*
 * Extends a diagram tree node with a settable port direction and a right port. It also defines
 * enums for node image kinds and port directions.
 */
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI
{
    public interface IDiagramTreeNodeWithPorts : IDiagramTreeNode
    {
        PortDirection PortDirection { get; set; }

        IDiagramPort RightPort { get; }
    }

    public enum ImageType
    {
        Root,
        
        Element,
        
        SingleInstanceObject,
        
        MultiInstanceObject,

        ReferencedObject,

        ChildObject
    }

    public enum PortDirection
    {
        None,
        Outgoing,
        Incoming,
        Both
    }
}
