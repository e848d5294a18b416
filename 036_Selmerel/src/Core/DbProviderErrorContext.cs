/*
 * Captures the state around a failed database call (connection and command timeouts, command text
 * and the exception) so DbProviderException can carry it and detail text can print it. The
 * command-based constructor forwards to the connection-based one with command.Connection, so that
 * connection must be non-null. The parameterless constructor lets object initializers build a
 * context that holds only a message or an ErrorInfo.
 */
using System.Data;
using System.Xml.Serialization;

namespace Selmerel.Core
{
    [Serializable]
    public class DbProviderErrorContext
    {
        public DbProviderErrorContext()
        {
        }

        public DbProviderErrorContext(Exception ex, IDbCommand command, bool isRepository = false) : this(
            ex, command.Connection, command, isRepository)
        {
        }

        public DbProviderErrorContext(Exception ex, IDbConnection connection, IDbCommand? command = null,
            bool isrepository = false)
        {
            ConnectionTimeout = connection.ConnectionTimeout;
            // -1 marks that no command was supplied.
            CommandTimeout = command?.CommandTimeout ?? -1;
            CommandText = command?.CommandText;
            Exception = ex;
            ErrorInfo = new ErrorInfo(ex);
            Message = ex.Message;
            IsRepository = isrepository;
        }

        public int ConnectionTimeout { get; set; }
        public int CommandTimeout { get; set; }
        public string? CommandText { get; set; }
        public bool IsRepository { get; set; }
        [XmlIgnore]
        public ErrorInfo? ErrorInfo { get; set; }
        [XmlIgnore]
        public Exception? Exception { get; set; }
        public string Message { get; set; } = default!;
    }
}
