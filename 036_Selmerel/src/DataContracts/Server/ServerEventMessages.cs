namespace Selmerel.DataContracts.Server
{
    /// <summary>
    /// Server event messages
    /// </summary>
    public class ServerEventMessages
    {
        /// <summary>
        /// The error while deleting the upload/download files.
        /// </summary>
        public const string Error_Purging_File_Upload_Download_Directory = "Error purging file Upload/Download Directory";

        /// <summary>
        /// The job has been deleted from history.
        /// </summary>
        public const string Job_History_Deleted_By_User0 = "Job history deleted by user {0}";
    }
}
