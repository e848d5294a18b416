namespace Selmerel.Edi;

/// <summary>
/// The validation result of one transaction set: its identification, its own errors (AK5/IK5)
/// and the errors of its segments (AK3/IK3, AK4/IK4). Stored with its acknowledgement in EdiTxnAck.
/// </summary>
[Serializable]
public class EdiTransactionSetError
{
    public string TransactionSetIdentifierCode { get; set; }

    public string TransactionSetControlNumber { get; set; }

    public string TransactionSetVersion { get; set; }

    public string Repository { get; set; }

    public string ErrorDetail { get; set; }

    public EdiTransactionSetAcknowledgementCode TransactionSetAcknowledgementCode { get; set; }

    public List<EdiTransactionSyntaxErrorDetail> TransactionSetErrorCodes { get; set; } = new();

    public List<EdiSegmentError> SegmentErrors { get; set; } = new();

    public bool HasErrors => TransactionSetErrorCodes.Count > 0 || SegmentErrors.Count > 0;

    public void AddTxnError(EdiTransactionSyntaxErrorCode errorCode)
    {
        TransactionSetErrorCodes.Add(new EdiTransactionSyntaxErrorDetail(errorCode));
    }

    /// <summary>
    /// A set with errors is rejected; otherwise the code stays as it is (Accepted unless the
    /// validator rejected the set earlier).
    /// </summary>
    public void SetAcknowledgement(EdiReaderWriterOptions options)
    {
        if (HasErrors)
        {
            TransactionSetAcknowledgementCode = EdiTransactionSetAcknowledgementCode.Rejected;
        }
    }
}
