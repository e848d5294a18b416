/*
 * Map port subtype that FlowTreeNode.MakePort creates on left spots of link-mappable nodes.
 */
namespace Selmerel.TransferControls
{
    class LinkMapPort : MapPort
    {
    }
}
