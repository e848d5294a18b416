namespace Selmerel.Transfer.Server
{
    /// <summary>
    /// The state of a catalog artifact's profile job ("Success", "Running", "Terminating", "Error"),
    /// the message that explains it, and the profile once the job has succeeded.
    /// </summary>
    public class ProfileStatusDTO
    {
        public string Status { get; set; }

        public string Message { get; set; }

        public DataProfileDTO Data { get; set; }
    }
}
