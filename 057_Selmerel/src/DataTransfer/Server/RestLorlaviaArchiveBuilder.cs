/*
 * Replaces the file selection rule with an exact match: a file is selected only when its full path
 * string is in the list, compared case-sensitively.
 */
using System;
using System.Linq;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;

namespace Selmerel.DataTransfer.Server
{
    public class RestLorlaviaArchiveBuilder : LorlaviaArchiveBuilder
    {
        public RestLorlaviaArchiveBuilder(ArchiveInfo info) : base(info)
        {
            
        }

        protected override bool IsSelectedFile(string filePath, string[] selectedFilePaths)
        {
            return selectedFilePaths.Contains(filePath);
        }
    }
}
