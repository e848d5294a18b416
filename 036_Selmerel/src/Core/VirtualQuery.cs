/*
 * Serializable query addressed to a virtual database by name, holding a query of any shape plus a
 * tree flag.
 */
using System;

namespace Selmerel.Core
{
    [Serializable]
    public class VirtualQuery
    {
        public VirtualQuery(string dbName, object query, bool isTree)
        {
            DatabaseName = dbName;
            Query = query;
            IsTree = isTree;
            // Captured at construction from the current client's project archive; null when the
            // client, controller or archive is absent.
            ArchiveCachePath = JaldaLinContext.Client?.ProjectController?.GetArchive()?.Path;
        }

        public string DatabaseName { get; set; }
        public object Query { get; set; }        
        public bool IsTree { get; set; }
        public string ArchiveCachePath { get; set; }
    }
}
