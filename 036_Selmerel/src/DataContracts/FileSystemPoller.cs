/*
 * Polls a local directory for new files, polling whenever Path is non-blank. Enabling events
 * reports a missing directory through Error, then seeds the cache. Listing uses
 * FilePath.GetFileInfos with the configured filter and recursion.
 */
using System.IO;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Localization;
using System;

namespace Selmerel.DataContracts
{
    /// <summary>
    /// Generates notification when a file arrives at the given path.
    /// </summary>
    public class FileSystemPoller : BasePoller, IFileArrivalPoller
    {
        public FileSystemPoller(string path)
            : base(path)
        {
        }

        protected override bool CanPoll => !string.IsNullOrWhiteSpace(Path);

        protected override void OnEneableRaisingEventsChanged()
        {
            CheckDirectory();
            EnsureCache();
        }

        private void CheckDirectory()
        {
            try
            {
                if (!FilePath.DirectoryExists(Path))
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
            var search = IncludeSubdirectories ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            // A null or empty Filter becomes "*.*". IncludeSubdirectories switches between a
            // top-level and a recursive search.
            var infos = FilePath.GetFileInfos(Path, string.IsNullOrEmpty(Filter) ? "*.*" : Filter, search);

            var result = new FileInfoWrapper[infos.Length];

            for (var i = 0; i < result.Length; i++)
            {
                // Carries each file's UpdateDtTm, unlike the cloud poller, which stamps the
                // listing time.
                result[i] = new FileInfoWrapper(infos[i].FullName, infos[i].UpdateDtTm);
            }

            return result;
        }
    }
}
