namespace Selmerel.Salesforce
{
    public static class SfJobStatusExtensions
    {
        /// <summary>
        /// The state as the service writes it, e.g. UploadComplete.
        /// </summary>
        public static string GetName(this SfJobStatus status)
        {
            return status.ToString();
        }
    }
}
