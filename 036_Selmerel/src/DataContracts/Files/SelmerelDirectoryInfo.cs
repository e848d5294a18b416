/*
 * Directory operations for ordinary paths: existence, creation and file listing go to a
 * System.IO.DirectoryInfo, and each file found is wrapped in an FSItem.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.Core.Files;

namespace Selmerel.DataContracts.Files
{
    public class SelmerelDirectoryInfo : BaseDirectoryInfo
    {
        private readonly DirectoryInfo _directoryInfo;

        public SelmerelDirectoryInfo(string filePath, IFileContext fileContext)
            : base(filePath, fileContext)
        {
            // The DirectoryInfo is built only for non-cloud paths; DirectoryInfoFactory sends
            // cloud paths to CpDirectoryInfo instead, so for them the field stays null here.
            if (!IsCpPath())
            {
                _directoryInfo = new DirectoryInfo(_filePath);
            }
        }

        public override bool Exists()
        {
            return _directoryInfo.Exists;
        }

        public override void Create()
        {
            _directoryInfo.Create();
        }

        public override IEnumerable<FSItem> GetFiles(string searchPattern, SearchOption searchOption)
        {
            return _directoryInfo.GetFiles(searchPattern, searchOption).Select(i => new FSItem(i));
        }
    }
}
