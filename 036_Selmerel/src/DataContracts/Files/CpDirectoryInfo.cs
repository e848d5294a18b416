/*
 * Directory operations for cloud paths, sending existence and creation checks to FilePath and
 * listings to CloudPath.GetList, each with the stored file context. A top-level listing returns
 * whatever one GetList call yields. A recursive listing walks the tree breadth-first, lists each
 * queued directory with the same search pattern, queues subdirectories and collects files into one
 * list, which is returned only after the whole walk finishes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Selmerel.Core;
using Selmerel.Core.Files;

namespace Selmerel.DataContracts.Files
{
    public class CpDirectoryInfo : BaseDirectoryInfo
    {
        public CpDirectoryInfo(string filePath, IFileContext fileContext)
            : base(filePath, fileContext)
        {
        }

        public override bool Exists()
        {
            return FilePath.DirectoryExists(_filePath, _fileContext);
        }

        public override void Create()
        {
            FilePath.CreateDirectory(_filePath, _fileContext);
        }

        public override IEnumerable<FSItem> GetFiles(string searchPattern, SearchOption searchOption)
        {
            var listingOptions = new ListOptions(_filePath, searchPattern);

            // Any SearchOption value other than the two defined ones yields an empty sequence
            // instead of throwing.
            switch (searchOption)
            {
                case SearchOption.TopDirectoryOnly:
                    return CloudPath.GetList(listingOptions, _fileContext);

                case SearchOption.AllDirectories:
                    return GetFilesFromAllDirectories(searchPattern);

                default:
                    return Array.Empty<FSItem>();
            }
        }

        private IEnumerable<FSItem> GetFilesFromAllDirectories(string searchPattern)
        {
            var filesList = new List<FSItem>();
            var directoryQueue = new Queue<string>();
            directoryQueue.Enqueue(_filePath);
            // Queue order makes the walk breadth-first: for a root holding file a and folder x, a
            // is collected before any of x's files.
            while (directoryQueue.Count > 0)
            {
                foreach (var item in CloudPath.GetList(new ListOptions(directoryQueue.Dequeue(), searchPattern), _fileContext))
                {
                    if (item.IsDirectory)
                    {
                        directoryQueue.Enqueue(item.FullName);
                    }
                    else
                    {
                        filesList.Add(item);
                    }
                }
            }
            
            return filesList;
        }
    }
}
