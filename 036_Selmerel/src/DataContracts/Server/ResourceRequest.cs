/*
 * Persisted ResourceRequest row: request and resource ids are required, and purpose and permission
 * level are optional.
 */
using System;
using Selmerel.Core;

namespace Selmerel.DataContracts.Server
{    
    [Serializable]
    [PersistableTable(TableName = "ResourceRequest")]
    public class ResourceRequest : PersistableTableBase
    {        
        /// <summary>
        /// RoleUserId and GroupId carry no PersistableColumn attribute, unlike the properties below
        /// them.
        /// </summary>
        public long RoleUserId { get; set; }        
        public long GroupId { get; set; }
        
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public long ResourceRequestId { get; set; }
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public long ResourceId { get; set; }
        [PersistableColumn]
        public string Purpose { get; set; }
        [PersistableColumn]
        public string PermissionLevel { get; set; }
    }
}
