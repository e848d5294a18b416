namespace Selmerel.Edi;

/// <summary>
/// The validation state of one functional group: its header values, its transaction set counts and
/// its own errors, written as AK1 and AK9.
/// </summary>
[Serializable]
public class EdiFunctionalGroupError
{
    /// <summary>
    /// True for a group made up for transaction sets that arrive outside any group header.
    /// </summary>
    public bool IsPlaceHolder { get; set; }

    public string FunctionalIdentifier { get; set; }

    public int GroupControlNumber { get; set; }

    public int NumberOfTransactionSets { get; set; }

    public int IncludedTransactionSets { get; set; }

    public int NumberOfAcceptedTransactionSets { get; set; }

    public int NumberOfRejectedTransactionSets { get; set; }

    public List<EdiFunctionalGroupSyntaxErrorCode> ErrorCodes { get; set; } = new();

    public EdiFunctionalGroupAcknowledgementCode FunctionalGroupAcknowledgement { get; set; }

    /// <summary>
    /// A group with its own errors, or with no accepted set, is rejected; one with some rejected
    /// sets is partially accepted.
    /// </summary>
    public void SetAcknowledgement(EdiReaderWriterOptions options)
    {
        if (ErrorCodes.Count > 0)
        {
            FunctionalGroupAcknowledgement = EdiFunctionalGroupAcknowledgementCode.Rejected;
        }
        else if (NumberOfRejectedTransactionSets == 0)
        {
            FunctionalGroupAcknowledgement = EdiFunctionalGroupAcknowledgementCode.Accepted;
        }
        else if (NumberOfAcceptedTransactionSets > 0)
        {
            FunctionalGroupAcknowledgement = EdiFunctionalGroupAcknowledgementCode.PartiallyAccepted;
        }
        else
        {
            FunctionalGroupAcknowledgement = EdiFunctionalGroupAcknowledgementCode.Rejected;
        }
    }
}
