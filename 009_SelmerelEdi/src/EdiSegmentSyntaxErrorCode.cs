namespace Selmerel.Edi
{
    /// <summary>
    /// Segment-level syntax errors reported in AK3/IK3; the value is the X12 code written to the
    /// acknowledgement.
    /// </summary>
    public enum EdiSegmentSyntaxErrorCode
    {
        None = 0,
        UnrecognizedSegmentId = 1,
        MandatorySegmentMissing = 3,
        ExceedsMaxLoopRepetition = 4,
        ExceedsMaxAllowedRepetition = 5,
        SegmentNotInDefinedTransactionSet = 6,
        InsufficientOccurenceOfLoop = 9,
        InsufficientOccurenceOfSegment = 10,
    }
}
