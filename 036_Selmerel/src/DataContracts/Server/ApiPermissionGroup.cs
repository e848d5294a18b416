/*
 * Maps a permission group to the persisted table named "Group" by attributes: audit columns for
 * who created and updated it and when, a required Name, the creator's id and a permission level.
 */
using Selmerel.Core;
using System;

namespace Selmerel.DataContracts.Server
{
    /// <summary>
    /// TableName is set explicitly, so the stored table is "Group" rather than one named after the
    /// class.
    /// </summary>
    [Serializable]
    [PersistableTable(TableName = "Group")]
    public class ApiPermissionGroup
    {
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.SystemGenerated)]
        public long Id { get; set; }
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.CreatedBy)]
        public string CreatedBy { get; set; }
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.UpdatedBy)]
        public string UpdatedBy { get; set; }
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.CreateDtTm)]
        public DateTime CreateDtTm { get; set; }
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.UpdateDtTm)]
        public virtual DateTime UpdateDtTm { get; set; }
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public string Name { get; set; }
        [PersistableColumn]
        public long GroupCreatorId { get; set; }
        /// <summary>
        /// PermissionLevel is a plain string; nothing here limits it to a fixed set of values.
        /// </summary>
        [PersistableColumn]
        public string PermissionLevel { get; set; }
    }
}
