namespace Selmerel.Edi;

/// <summary>
/// An error of one data element (or of a whole composite) of a segment, written as AK4/IK4.
/// </summary>
[Serializable]
public class EdiElementError : EdiElementErrorBase
{
    public EdiElementError()
    {
    }

    /// <summary>
    /// A negative repetition index (no repetition, or a count error of the whole collection)
    /// counts as the first occurrence.
    /// </summary>
    public EdiElementError(EdiBase refNode, int repetitionIndex, string value = null) : base(refNode, value)
    {
        PositionInSegment = refNode.Index;
        RepetitionIndex = repetitionIndex < 0 ? 0 : repetitionIndex;
    }

    /// <summary>
    /// Zero-based; the acknowledgement writes it one-based.
    /// </summary>
    public int PositionInSegment;

    /// <summary>
    /// Zero-based position of the component inside its composite; null for a simple element.
    /// </summary>
    public int? SubelementPositionInCompositeElement;

    public int RepetitionIndex;

    public List<EdiComponentElementError> ComponentElementErrors = new();

    public override bool IsErrorEmpty()
    {
        return base.IsErrorEmpty() && ComponentElementErrors.Count == 0;
    }

    /// <summary>
    /// Empty component errors are dropped, as for sub-components.
    /// </summary>
    public void AddComponentError(EdiComponentElementError error)
    {
        if (error == null || error.IsErrorEmpty())
        {
            return;
        }

        ComponentElementErrors.Add(error);
    }
}
