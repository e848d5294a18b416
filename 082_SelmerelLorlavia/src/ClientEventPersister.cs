using System.IO;
using Selmerel.Core;
using Selmerel.Oql;
using Common = Selmerel.Core.Common;

namespace Selmerel.Lorlavia
{
    /// <summary>
    /// Writes the designer's error events into a local SQLite file, one ServerEvent row each; the
    /// table is created when the file is new.
    /// </summary>
    public class ClientEventPersister : DbPersisterWithParams<ServerEvent>
    {
        public static string EventFilePath => Path.Combine(Common.GetInitDirectory(), "ClientEvents.db");

        public ClientEventPersister(DatabaseInfo dbInfo) : base(dbInfo)
        {
            if (File.Exists(dbInfo.Database))
                return;

            var sql = dbInfo.GenerateSql(new PersisterSqlCodeDomBuilder(typeof(ServerEvent), dbInfo).BuildCreateTable(typeof(ServerEvent)));
            using var connection = dbInfo.CreateAndOpenConnection(0);
            using var command = dbInfo.GetProvider().CreateCommand(sql, connection);
            command.ExecuteNonQuery();
        }

        public void WriteEvent(ErrorInfo errorInfo)
        {
            InsertWithParameters(new ServerEvent
            {
                Component = "Client",
                Severity = ServerEventSeverity.Error,
                Message = errorInfo?.Message,
                ErrorInfo = errorInfo
            }, false);
        }
    }
}
