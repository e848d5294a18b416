namespace Selmerel.Localization
{
    public partial class LocLiterals
    {
        public string ColumnSettingsDuplicate = "Duplicate column names are not allowed.";
        public string ColumnSettingsValidationColumnEmpty = "Column name cannot be empty.";
        public string ColumnSettingsValidationFirstCell = "Column Settings";
        public string ColumnSettingsValidationFirstRowNull = "At least one column must be defined.";
        public string CreateFolder = "Create Folder";
        public string GitCreatingEmptyRepository = "Creating empty repository...";
        public string JobHistoryDeleted_ByUserP0 = "Job history deleted by user {0}.";
        public string LineageForP0 = "Lineage for '{0}'";
        public string NameString = "Name";
        public string PickCollection = "Pick Collection";
        public string RecentCloudPaths = "RecentCloudPaths";
        public string ResetPassword = "Reset Password";
        public string ServerRunning = "Running";
        public string ServerStopped = "Stopped";
        public string UploadCancelledMessage = "Upload cancelled.";
        public string UploadFailedMessage = "Upload failed.";
        public string UploadProgressMessage = "Uploading... {0}%";
        public string xmlOutputFile = "XmlOutputFile";
    }
}
