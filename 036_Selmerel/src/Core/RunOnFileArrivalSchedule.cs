using System;
using System.Xml.Serialization;
using static Selmerel.Localization.Localizable;
using Newtonsoft.Json;

namespace Selmerel.Core
{
    /// <summary>
    /// Represents the base implementation of run on file
    /// arrival schedule, like file drop, submission
    /// </summary>
    [Serializable]
    public abstract class RunOnFileArrivalSchedule : Schedule, IFilePollingSchedule
    {
        /// <summary>
        /// A polling interval below 5 seconds is rejected when polling is on.
        /// </summary>
        protected const int MinPollingInerval = 5;

        /// <summary>
        /// Indicates the extension to be used when building destination file path.
        /// Defaults to the extention of the file dropped in source directory.
        /// </summary>
        public string DestinationFileExtension { get; set; }

        /// <summary>
        /// If set to true, when building destination file path, new file will be built using destination directory, name of the file dropped in source and destination file extension.
        /// </summary>
        public bool BuildDestinationFilePath { get; set; }

        public string DestinationFileDirectory
        {
            // The value lives in the resolved FilePath. The getter returns its UNC form.
            get => this.DestinationFileDirectoryResolved.UncPath;
            set => this.DestinationFileDirectoryResolved.SetPath(value, true); 
        }

        /// <summary>
        /// Specifies directory to move source file. The original file will be moved here post the job completion
        /// </summary>
        public string MoveSourceFileDirectory
        {
            get => this.MoveSourceFileDirectoryResolved.UncPath;
            set => this.MoveSourceFileDirectoryResolved.SetPath(value, true);
        }

        protected RunOnFileArrivalSchedule() {}

        /// <summary>
        /// If set to true, will check for file presence at the destination
        /// periodically, instead of checking when a file is dropped
        /// </summary>
        public bool UsePolling { get; set; }

        public int PollingIntervalInSeconds { get; set; } = 30;

        /// <summary>
        /// Specifies action to be performed on the source file once the job execution has been completed.
        /// </summary>
        public SourceFileAction SourceFileAction { get; set; }

        #region IVerifiable Members

        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            // An empty destination directory is allowed.
            if (!string.IsNullOrEmpty(DestinationFileDirectory) && !FilePath.DirectoryExists(DestinationFileDirectory))
            {
                context.Messages.Add(
                    new VerificationError(string.Format(Messages.DirectoryP0DoesNotExistOrIsNotAccessible.Text, DestinationFileDirectory)));
            }
            
            // The missing-directory and existence checks run independently of each other.
            if (SourceFileAction == SourceFileAction.MoveFile)
            {
                if (string.IsNullOrEmpty(MoveSourceFileDirectory))
                {
                    context.Messages.Add(new VerificationError(Messages.WhenMoveFileIsSelectedTargetDirectoryMustBeSpecified.Text));
                }

                if (!FilePath.DirectoryExists(MoveSourceFileDirectory))
                {
                    context.Messages.Add(new VerificationError(string.Format(Messages.SourceFileTargetDirectoryP0DoesNotExistOrIsNotAccessible.Text, MoveSourceFileDirectory)));
                }
            }

            // The interval is checked only when polling is used.
            if (UsePolling && PollingIntervalInSeconds < MinPollingInerval)
            {
                context.Messages.Add(
                    new VerificationError(string.Format(
                        Messages.InvalidPollingInterval_MustBeP0SecondsOrMore.Text, MinPollingInerval)));

            }
        }
        #endregion

        
        /// <summary>
        /// Indicates that file dropped in source directory will be used.
        /// </summary>
        public bool UseDroppedFileAsSource = true;

        /// <summary>
        /// Initialized so that the path setters above work straight after construction.
        /// </summary>
        public FilePath DestinationFileDirectoryResolved { get; set; } = new FilePath();
        
        public FilePath MoveSourceFileDirectoryResolved { get; set; } = new FilePath();

        /// <summary>
        /// Defaults to true, which satisfies the ProcessExistingFilesOnStartup rule in
        /// RunOnFileDropSchedule.
        /// </summary>
        public bool RenameDroppedFile { get; set; } = true;
    }
}
