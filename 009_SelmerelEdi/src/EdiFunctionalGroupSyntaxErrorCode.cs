namespace Selmerel.Edi
{
    /// <summary>
    /// Functional group syntax errors reported in AK9; the value is the X12 code written to the
    /// acknowledgement.
    /// </summary>
    public enum EdiFunctionalGroupSyntaxErrorCode
    {
        None = 0,
        MissingFunctionalGroupTrailer = 3,
        FunctionalGroupTrailerCodeNumberDoesNotMatchHeaderControlNumber = 4,
        NumberOfTransactionSetIncludedDoesNotEqualNumberOfTransactionSetsPresentInFunctionalGroup = 5,
        InvalidGroupControlNumber = 6,
    }
}
