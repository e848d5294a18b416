/*
 * Maps the older ServerProfile table. Each profile has a name limited to 100 characters, a
 * concurrent-job limit that defaults to 5, component types stored in a 512-character text column,
 * an event severity and create and update timestamps.
 */
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core
{
    [Serializable]
    [PersistableTable(TableName = "ServerProfile")]
    public class LegacyServerProfile
    {
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull | PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.SystemGenerated)]
        public long Id { get; set; }

        /// <summary>
        /// The default name comes from a localized string.
        /// </summary>
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull, DbType = CoreDbType.NVarChar, Length = 100)]
        public string Name { get; set; } = Strings.DefaultServerProfileName;

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public int MaximumConcurrentJobs { get; set; } = 5;

        /// <summary>
        /// ComponentTypes is a LegacyServerComponentTypes value stored in an NVarChar column of
        /// length 512.
        /// </summary>
        [PersistableColumn(DbType = CoreDbType.NVarChar, Length = 512)]
        public LegacyServerComponentTypes ComponentTypes { get; set; }

        /// <summary>
        /// EventSeverity has no column attribute and defaults to Info.
        /// </summary>
        public ServerEventSeverity EventSeverity { get; set; } = ServerEventSeverity.Info;

        /// <summary>
        /// Returns only Name, so profiles are shown by name in lists.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.CreateDtTm)]
        public DateTime CreateDtTm { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.UpdateDtTm)]
        public DateTime UpdateDtTm { get; set; }
    }
}
