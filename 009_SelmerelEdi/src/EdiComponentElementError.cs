/*
 * Records one composite component's error and gathers its sub-component errors, where
 * AddSubComponentError drops empty ones; the error is empty only if its own code is None and no
 * sub-component error was kept.
 */
namespace Selmerel.Edi;

public class EdiComponentElementError : EdiElementErrorBase
{
    public EdiComponentElementError(EdiBase refNode, string value = null) : base(refNode, value)
    {
        // Index is zero-based, so a node at index 0 reports position 1.
        SubElementPositionInCompositeElement = refNode.Index + 1;
    }

    public int SubElementPositionInCompositeElement;
    public int SubComponentElementErrorCount => SubComponentElementErrors.Count;
    public List<EdiSubComponentElementError> SubComponentElementErrors = new();

    public override bool IsErrorEmpty()
    {
        return base.IsErrorEmpty() && SubComponentElementErrorCount == 0;
    }

    public void AddSubComponentError(EdiSubComponentElementError error)
    {
        if (error.IsErrorEmpty())
        {
            return;
        }

        SubComponentElementErrors.Add(error);
    }
}
