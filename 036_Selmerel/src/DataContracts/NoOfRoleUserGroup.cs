/*
 * Persistable row for table "NoOfRoleUserGroup" with a single count column, NoOfUsers.
 */
using Selmerel.Core;
using System;

namespace Selmerel.DataContracts
{
    [Serializable]
    [PersistableTable(TableName = "NoOfRoleUserGroup")]
    public class NoOfRoleUserGroup
    {
        [PersistableColumn]
        public long NoOfUsers { get; set; }
    }
}
