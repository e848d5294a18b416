namespace Selmerel.Edi
{
    public enum X12AckTransactionSet
    {
        /// <summary>
        /// None means the dialect sends no acknowledgement.
        /// </summary>
        None,
        X12_997,  // Functional Acknowledgement
        X12_999   // Implementation Acknowledgement
    }
}
