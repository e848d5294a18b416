namespace Selmerel.Edi
{
    /// <summary>
    /// The numbers are fixed codes, and 2 is deliberately unassigned, so members must not be
    /// renumbered.
    /// </summary>
    public enum InterchangeSyntaxErrorCode
    {
        None = 0,
        InterchangeNotSupported = 1,
        MissingRequiredInterchangeTrailerSegment = 3,
        InterchangeTrailerControlNumberDoesNotMatchHeaderControlNumber = 4,
        NumberOfIncludedFunctionalGroupsDoesNotEqualActualPresent = 5,
        InterchangeNumberViolatesSyntax = 6,
    }
}
