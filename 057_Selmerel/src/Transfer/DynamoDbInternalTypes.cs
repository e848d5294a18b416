namespace Selmerel.Transfer
{
    /// <summary>
    /// The DynamoDB attribute type codes that the reader reports: binary, binary set, boolean,
    /// number, number set, string, string set and null.
    /// </summary>
    public enum DynamoDbInternalTypes
    {
        B,
        BS,
        BOOL,
        N,
        NS,
        S,
        SS,
        NULL,
    }
}
