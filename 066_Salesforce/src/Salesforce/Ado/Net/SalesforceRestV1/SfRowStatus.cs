namespace Salesforce.Ado.Net.SalesforceRestV1
{
    /// <summary>
    /// Per-row outcome of an array-bound command. OK is the default value, 0.
    /// </summary>
    public enum SfRowStatus
    {
        OK,
        Failed,
        SchemaViolation,
    }
}
