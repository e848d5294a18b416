namespace Selmerel.Edi
{
    /// <summary>
    /// AK901: each value is the character code written to the acknowledgement; zero writes nothing.
    /// </summary>
    public enum EdiFunctionalGroupAcknowledgementCode
    {
        None = 0,
        Accepted = 'A',
        PartiallyAccepted = 'P',
        Rejected = 'R',
    }
}
