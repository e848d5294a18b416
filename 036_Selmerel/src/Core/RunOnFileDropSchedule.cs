/*
 * Schedules a job to run when files appear in DirectoryToWatch rather than on a timer, so
 * GetNextTimerLocal returns the maximum time. Directory paths are held in FilePath objects, and
 * the string properties expose their UNC paths. Verify adds checks on the watch folder and on
 * startup processing to the base class's destination, move and polling checks.
 */
using System;
using System.Xml.Serialization;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Newtonsoft.Json;

namespace Selmerel.Core
{
    /// <summary>
    /// Run whenever a new file is found in a specified directory
    /// </summary>
    [Serializable]
    public class RunOnFileDropSchedule : RunOnFileArrivalSchedule, IFileDropSchedule, IFileDropSettings
    {
        public override string GetScheduleDetail()
        {
            return string.Format(Strings.RunWhenAFileIsDroppedInP0, this.DirectoryToWatch);
        }
        
        public string DirectoryToWatch
        {
            get => this.DirectoryToWatchResolved.UncPath;
            // Replacing DirectoryToWatchResolved also changes what this property returns.
            set =>  this.DirectoryToWatchResolved.SetPath(value, true);
        }
        
        public string Filter { get; set; }

        public bool IncludeSubdirectories { get; set; }
        
        /// <summary>
        /// If true, will rename all dropped files to indicate that it's
        /// in process status until the job succeeds
        /// </summary>
        public bool WatchSubmission { get; set; }
        
        /// <summary>
        /// Excluded from XML and JSON serialization, so it has to be set in code.
        /// </summary>
        [XmlIgnore, JsonIgnore]
        public IFileContext FileContext { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether [process existing files on startup].
        /// </summary>
        /// <value><c>true</c> if [process existing files on startup]; otherwise, <c>false</c>.</value>
        public bool ProcessExistingFilesOnStartup { get; set; } = true;

        public FilePath DirectoryToWatchResolved { get; set; } = new FilePath();
        
        protected override DateTimeOffset GetNextTimerLocal(DateTimeOffset lastRun)
        {
            return DateTimeMaxValue;
        }

        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            ResourceCatalogContext cloudResourceCatalogContext = null;
            // A resource catalog context is built only for cloud paths and is passed to the
            // existence check below; for other paths it stays null.
            if (CloudPath.IsCloudPath(DirectoryToWatch))
                cloudResourceCatalogContext = new ResourceCatalogContext(CreatedBy, JaldaLinContext.Client.Servers.Current);

            base.Verify(context, contextIndex, contextType);
            // Only the first failing watch-folder check is reported, in this order: missing path,
            // then invalid path, then a folder that does not exist.
            if (string.IsNullOrEmpty(DirectoryToWatch))
            {
                context.Messages.Add(new VerificationError(Messages.ForFiledropExecutionDirectoryPathMustBeProvided.Text));
            }
            else if(!Common.IsFilePathValid(DirectoryToWatch))
            {
                context.Messages.Add(new VerificationError(Messages.InvalidFilePathSpecifiedInDirectoryToWatch.Text));
            } 
            else if (!FilePath.DirectoryExists(DirectoryToWatch, cloudResourceCatalogContext))
            {
                context.Messages.Add(new VerificationError(string.Format(Messages.DirectoryP0DoesNotExistOrIsNotAccessible.Text, DirectoryToWatch)));
            }

            // Both settings default to true, so this fails only when renaming is turned off while
            // startup processing stays on.
            if (ProcessExistingFilesOnStartup && !RenameDroppedFile)
            {
                context.Messages.Add(new VerificationError(Messages.ProcessExistingFilesOnStartupIsValidOnlyWithRenameFileOption.Text));
            }
        }
    }
}
