/*
 * Polls a cloud directory for new files. The directory, interval and file context all come from
 * the schedule. Polling runs only while Path is non-blank and CloudPath recognises it as a cloud
 * path. Enabling events first checks that the directory exists, reporting a PollerException
 * through Error if not, and then builds the cache. Listing failures are logged with their settings
 * and rethrown to BasePoller, which turns them into Error events.
 */
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Events.ErrorEvents;
using Selmerel.Localization;
using System;
using System.Collections.Generic;
using System.IO;
using Console = System.Console;

namespace Selmerel.DataContracts
{
    /// <summary>
    /// Generates notification when a file arrives at the given path.
    /// </summary>
    public class CloudFileSystemPoller : BasePoller, IFileArrivalPoller
    {
        private readonly IFileContext _fileContext;
	    
        public CloudFileSystemPoller(IFileDropSchedule schedule) : base(schedule.DirectoryToWatch)
        {
	        PollingIntervalInSeconds = schedule.PollingIntervalInSeconds;
	        // A schedule without a file context fails at construction rather than on the first
	        // poll.
	        _fileContext = schedule.FileContext ?? throw new InvalidOperationException("File context is not configured");
        }

        protected override bool CanPoll => !string.IsNullOrWhiteSpace(Path) && CloudPath.IsCloudPath(Path);

        protected override void OnEneableRaisingEventsChanged()
        {
            CheckDirectory();
            EnsureCache();
        }

        private void CheckDirectory()
        {
            try
            {
                if (!CloudPath.DirectoryExists(Path, _fileContext))
                {
                    RaiseError(string.Format(Localizable.Messages.SpecifiedDirectoryP0DoesNotExistOrIsNotAccessible.Text, Path));
                }
            }
            catch (Exception ex)
            {
                OnError(new ErrorEventArgs(ex));
            }
        }

        protected override FileInfoWrapper[] GetFiles()
        {
            try
            {
	            // A null Filter matches everything. Directories are left out, and recursion
	            // follows IncludeSubdirectories.
	            var options = new ListOptions(Path, Filter ?? "*")
	            {
		            IncludeDirectories = false,
		            Recursive          = IncludeSubdirectories
	            };

                var files = CloudPath.GetList(options, _fileContext);

                var result = new List<FileInfoWrapper>();
	            
                foreach (var file in files)
                {
                    // Each entry is stamped with the listing time, not the file's own time, and
                    // the third argument is left at its default.
                    result.Add(new FileInfoWrapper(file.FullName, DateTime.Now, default));
                }

                return result.ToArray();
            }
            catch (FSException ex)
            {
	            // The event and console output record path, filter and recursion. The rethrow lets
	            // the caller, StartPolling or EnsureCache, raise Error.
	            var errorInfo = new ErrorInfo(ex)
	            {
		            AdditionalData = $"Path: {Path}, Filter: {Filter}, IncludeSubdirectories: {IncludeSubdirectories}"
	            };
	            
	            JaldaLinContext.EventManager.RaiseEvent(new HandledExceptionEvent(errorInfo));
	            Console.WriteLine(errorInfo.ToString());
                throw;
            }
        }
    }
}
