namespace Selmerel.Transfer
{
    /// <summary>
    /// Indexes of the referenced records of the MongoDB destination's outbound record. Its
    /// outbound record holds a single port, where rows the writer rejects are sent.
    /// </summary>
    public enum DestPortsForMongoDb
    {
        Rejected
    }
}
