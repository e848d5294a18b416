/*
 * An out-port type that adds nothing to DiagramFlowOutPort but its own type.
 */
namespace Selmerel.TransferControls
{
    public class DiagramFlowErrorOutPort : DiagramFlowOutPort 
    {
        public DiagramFlowErrorOutPort(int spot) : base(spot)
        {
        }
    }
}
