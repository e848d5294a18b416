using System;
using Selmerel.Events;

namespace Selmerel.Core
{
    /// <summary>
    /// An entry of the server event log (table ServerEvent): what a server component reports, with
    /// its severity, message and, for errors, the ErrorInfo. It is raised through the host, written
    /// by the health monitor and read back through a ServerEventFilter.
    /// </summary>
    [Serializable]
    [PersistableTable(TableName = "ServerEvent")]
    public class ServerEvent : IntegrationEvent
    {
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull | PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.SystemGenerated)]
        public long Id { get; set; }

        [PersistableColumn(DbType = CoreDbType.NVarChar, Length = 256)]
        public string ServerName { get; set; }

        [PersistableColumn(DbType = CoreDbType.NVarChar, Length = 256)]
        public string Component { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public ServerEventSeverity Severity { get; set; } = ServerEventSeverity.Info;

        [PersistableColumn(DbType = CoreDbType.NText)]
        public string Message { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml, ColumnName = "ErrorDetail", DbType = CoreDbType.Text)]
        public ErrorInfo ErrorInfo { get; set; }

        [PersistableColumn(DbType = CoreDbType.Text)]
        public string EventCallStack { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.CreateDtTm)]
        public DateTime CreateDtTm { get; set; }

        [PersistableColumnIgnore]
        public override EventType EventType => EventType.ServerActivity;

        [PersistableColumnIgnore]
        public override EventVerbosity Verbosity { get; set; } = EventVerbosity.Information;

        public override IEnumerable<(string Name, string Value)> GetEventDataItems()
        {
            return base.GetEventDataItems().Concat([
                Item(ServerName),
                Item(Component),
                Item(Severity),
                Item(Message)
            ]);
        }

        public override string ToString()
        {
            return $"{Severity}: {Message}";
        }
    }
}
