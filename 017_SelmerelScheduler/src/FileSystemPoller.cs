/*
 * Polls a directory for BasePoller. It lists files under Path that match Filter, or every file
 * through "*.*", descending into subdirectories when IncludeSubdirectories is set. Each path is
 * wrapped with submission id 0, so these listings always go through the cache.
 */
using System;
using System.IO;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Scheduler
{
	class FileSystemPoller : BasePoller
	{
		public FileSystemPoller(string path) 
            : base(path)
		{
            
        }

        /// <summary>
        /// A blank Path makes Poll return without queuing a pass.
        /// </summary>
        protected override bool CanPoll => !string.IsNullOrWhiteSpace(Path);

        protected override void OnEneableRaisingEventsChanged()
        {
            // The directory check only reports a problem; EnsureCache still runs, and its own
            // listing failure becomes a second Error.
            CheckDirectory();
            EnsureCache();
        }

		private void CheckDirectory()
		{
			try
			{
			    if (!Selmerel.Core.FilePath.DirectoryExists(Path))
				{
				    RaiseError(string.Format(Localizable.Messages.SpecifiedDirectoryP0DoesNotExistOrIsNotAccessible.Text, Path));
				}
			}
			catch (Exception e)
			{
				OnError(new ErrorEventArgs(e));
			}
		}

        protected override FileInfoWrapper[] GetFiles()
		{
            var path = IncludeSubdirectories ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            var files = Selmerel.Core.FilePath.GetFiles(Path, string.IsNullOrEmpty(Filter) ? "*.*" : Filter, path);
		    var filesList = new FileInfoWrapper[files.Length];
            for (int i = 0; i < filesList.Length; i++)
                filesList[i] = new FileInfoWrapper(files[i]);
		    return filesList;
		}
    }
}
