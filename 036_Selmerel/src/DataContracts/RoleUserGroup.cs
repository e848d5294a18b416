/*
 * Row of the RoleUserGroup table linking a role user id and a role name to a group id. It also
 * holds audit columns whose flags mark who created and last updated the row, and when. No column
 * here carries the PrimaryKey flag.
 */
using Selmerel.Core;
using System;

namespace Selmerel.DataContracts
{
    [Serializable]
    [PersistableTable(TableName = "RoleUserGroup")]
    public class RoleUserGroup
    {
        /// <summary>
        /// The table that holds these rows (see the PersistableTable attribute).
        /// </summary>
        public const string RoleUserGroupTableName = "RoleUserGroup";

        [PersistableColumn]
        public long RoleUserId { get; set; }

        [PersistableColumn]
        public string Role { get; set; }

        [PersistableColumn]
        public long GroupId { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.CreatedBy)]
        public string CreatedBy { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.UpdatedBy)]
        public string UpdatedBy { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.CreateDtTm)]
        public DateTime CreateDtTm { get; set; }

        /// <summary>
        /// Virtual, unlike the other columns, so a subclass can override it.
        /// </summary>
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.UpdateDtTm)]
        public virtual DateTime UpdateDtTm { get; set; }
    }
}
