namespace Selmerel.Core
{
    /// <summary>
    /// Interface for Submission Settings.
    /// </summary>
    public interface ISubmissionSettings
    {
        /// <summary>
        /// Url of the submission.
        /// </summary>
        string Url { get; }

        /// <summary>
        /// User name of the submission.
        /// </summary>
        string UserName { get; }

        /// <summary>
        /// Password of the submission.
        /// </summary>
        string Password { get; }

        /// <summary>
        /// Polling intervals (in seconds) of the submission.
        /// </summary>
        int PollingIntervalInSeconds { get; }

        /// <summary>
        /// Organization Id of the submission.
        /// </summary>
        long OrganizationID { get; }
    }
}
