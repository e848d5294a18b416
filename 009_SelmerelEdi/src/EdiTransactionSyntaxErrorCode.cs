namespace Selmerel.Edi
{
    /// <summary>
    /// Transaction set syntax errors reported in AK5/IK5; the value is the X12 code written to the
    /// acknowledgement.
    /// </summary>
    public enum EdiTransactionSyntaxErrorCode
    {
        None = 0,
        TransactionSetNotSupported = 1,
        MissingRequiredTransactionSetTrailer = 2,
        TransactionSetOrFunctionalGroupHeaderOrTrailerNotEqual = 3,
        TransactionSetNotInCompliance = 4,
        TransactionSetIdentifierCodeMissingOrInvalid = 6,
        TransactionSetControlNumberMissingOrInvalid = 7,
        DuplicateTransactionSetControlNumbers = 23,
        MissingRequiredDataElement = 24,
        MissingRequiredTransactionSetControlNumber = 25,
        InvalidTransactionSetControlNumber = 26,
        TransactionSetIdentifierCodeNotInTheIdCodeListOrDoesNotMatchRepositoryTransactionSet = 27,
    }
}
