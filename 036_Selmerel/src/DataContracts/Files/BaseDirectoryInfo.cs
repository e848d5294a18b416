/*
 * Common base for directory access: it keeps the path and file context given at construction for
 * subclasses, declares existence, creation and file listing as abstract, and lets subclasses ask
 * whether the stored path is a cloud path.
 */
using System.Collections.Generic;
using System.IO;
using Selmerel.Core;
using Selmerel.Core.Files;

namespace Selmerel.DataContracts.Files
{
    public abstract class BaseDirectoryInfo
    {
        protected readonly string _filePath;
        protected readonly IFileContext _fileContext;

        public abstract bool Exists();
        public abstract void Create();
        public abstract IEnumerable<FSItem> GetFiles(string searchPattern, SearchOption searchOption);

        protected BaseDirectoryInfo(string filePath, IFileContext fileContext)
        {
            _filePath = filePath;
            _fileContext = fileContext;
        }

        protected bool IsCpPath()
        {
            return CloudPath.IsCloudPath(_filePath);
        }
    }
}
