namespace Selmerel.Edi
{
    /// <summary>
    /// AK501/IK501: A, R or E (accepted but errors were noted).
    /// </summary>
    public enum EdiTransactionSetAcknowledgementCode
    {
        Accepted,
        Rejected,
        Error,
    }
}
