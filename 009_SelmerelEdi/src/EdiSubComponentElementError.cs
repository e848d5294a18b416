/*
 * Records a sub-component error, keeping a one-based position taken from the zero-based node
 * index.
 */
namespace Selmerel.Edi;

public class EdiSubComponentElementError : EdiElementErrorBase
{
    public EdiSubComponentElementError(EdiBase refNode, string value = null) : base(refNode, value)
    {
        SubElementPositionInCompositeElement = refNode.Index + 1;
    }

    public int SubElementPositionInCompositeElement;
}
