namespace Selmerel.Core
{
    /// <summary>
    /// Where an uploaded file lands: a full TargetFilePath, or a directory plus a derived or given
    /// name.
    /// </summary>
    public class FileUploadSettings
    {
        /// <summary>
        /// Car is the default when the parameterless constructor is used, for example by
        /// deserializers.
        /// </summary>
        public FileType TargetFileExtension { get; set; } = FileType.Car;

        public FileUploadSettings() { }

        /// <summary>
        /// UploadSettings constructor for files uploaded from client to server.
        /// </summary>
        public FileUploadSettings(string userFileName, string name, FileType extension, bool encryptFile = false)
        {
            UserFilePath = userFileName;
            TargetFileName = name;
            TargetFileExtension = extension;
            // Empty so the destination is derived from the name and directory, not taken as a
            // fixed path.
            TargetFilePath = string.Empty;
            EncryptFile = encryptFile;
        }

        /// <summary>
        /// UploadSettings constructor for server to server communication.
        /// </summary>
        public FileUploadSettings(string userFileName, FileType extension, string targetPath, bool encryptFile = false)
        {
            UserFilePath = userFileName;
            // Empty name with a set TargetFilePath means the target path is used unchanged.
            TargetFileName = string.Empty;
            TargetFileExtension = extension;
            TargetFilePath = targetPath;
            EncryptFile = encryptFile;
        }

        /// <summary>
        /// This path is end user's filesystem's file path
        /// </summary>
        public string UserFilePath { get; set; }

        /// <summary>
        /// Use this to specify target file's full path.
        /// </summary>
        public string TargetFilePath { get; set; }

        /// <summary>
        /// If specified, this name will be always used instead of generating file name
        /// basing on the actual user file path.
        /// </summary>
        public string TargetFileName { get; set; }

        public bool EncryptFile { get; set; }

    }
}
