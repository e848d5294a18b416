/*
 * Serializable record of one cloud clipboard entry: its directory, file-system item, full path and
 * pending file action.
 */
using System;
using Selmerel.Core.Files;

namespace Selmerel.BaseControls
{
    [Serializable]
    public class CloudClipboardObject
    {
        public string Directory { get; set; }

        public FSItem FSItem { get; set; }

        public CloudFileActions fsAction { get; set; }

        public string FullPath { get; set; }
    }
}
