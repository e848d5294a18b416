/*
 * Plain options bag with no logic: the flags default to false, and DbInfo, FileName and FolderName
 * to null, until a caller sets them.
 */
using Selmerel.Core.RestApi;

namespace Selmerel.Core
{   
    public class SharedConnectionOptions
    {
        
        public bool AddConnection { get; set; }
        public bool AddRestConnection { get; set; }
        public bool AddEmailConnection { get; set; }
        public bool AddCloudConnection { get; set; }
        public bool UseTransaction { get; set; }
        public DatabaseInfo DbInfo { get; set; }
        public string FileName { get; set; }
        public string FolderName { get; set; }
    }
    
   
}
