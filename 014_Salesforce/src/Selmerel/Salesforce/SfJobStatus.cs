namespace Selmerel.Salesforce
{
    /// <summary>
    /// States of a bulk ingest job; GetName gives the text the service uses.
    /// </summary>
    public enum SfJobStatus
    {
        Open,
        UploadComplete,
        InProgress,
        Aborted,
        JobComplete,
        Failed
    }
}
