/*
 * Connector kinds: four workflow link variants, two map line kinds, and DmRelshipLink.
 */
namespace Selmerel.TransferControls
{
    public enum DiagramConnectorType
    {
        WorkflowSuccessLink,
        WorkflowErrorLink,
        WorkflowBothLink,
        WorkflowLoopLink,
        NormalMapLine,
        MetaInfoMapLine,
        DmRelshipLink
    }
}
