/*
 * A persistable table record holding an archive path and a ToBeDeleted flag.
 */
using System;

namespace Selmerel.Core
{
    [Serializable]
    [PersistableTable]
    public class Deployment2 : PersistableTableBase
    {
        public string ArchivePath { get; set; }
        public bool ToBeDeleted { get; set; }
    }
}
