using System;
using System.Collections.Generic;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core
{
    /// <summary>
    /// A named server configuration kept in the ServerProfile table: the components the server
    /// runs, how many jobs it runs at once, the lowest event severity it logs and its publishing
    /// settings. A server loads the profile named in its connect properties.
    /// </summary>
    [Serializable]
    [PersistableTable(TableName = "ServerProfile")]
    public class ServerProfile
    {
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull | PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.SystemGenerated)]
        public long Id { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull, DbType = CoreDbType.NVarChar, Length = 100)]
        public string Name { get; set; } = Strings.DefaultServerProfileName;

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public int MaximumConcurrentJobs { get; set; } = 5;

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml, DbType = CoreDbType.NText)]
        public List<ServerComponentTypes> ComponentTypes { get; set; } = new List<ServerComponentTypes>();

        /// <summary>
        /// Events below this severity are not written to the event log.
        /// </summary>
        public ServerEventSeverity EventSeverity { get; set; } = ServerEventSeverity.Info;

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml, DbType = CoreDbType.NText)]
        public PublishingProperties PublishingProperties { get; set; } = new PublishingProperties();

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.CreateDtTm)]
        public DateTime CreateDtTm { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.UpdateDtTm)]
        public DateTime UpdateDtTm { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
