/*
 * Writes each trace item at once as one row of the ApiPublishingTrace table. The constructor
 * builds a single parameterized INSERT whose columns are the public declared properties of
 * TraceItemRt and registers a typed parameter for each one. Write opens a connection, fills the
 * parameters from the item using the same property names, and executes the statement. Failures are
 * reported through the host's error event and not rethrown, so a tracing error does not reach the
 * caller.
 */
using System.Data;

namespace Selmerel.Core
{
    /// <summary>
    /// RealTime trace writer
    /// </summary>
    public class RtTraceWriter : IRtTraceWriter
    {
        /// <summary>
        /// Created once in the constructor and reused by every Write call.
        /// </summary>
        private IDbCommand Command;

        public RtTraceWriter(IServerComponentHost host)
        {
            this.Host = host;
            this.InitailizeCommand();
        }

        private DatabaseInfo DbInfo => this.Host.DbInfo;

        private IDbProvider Provider => this.DbInfo.GetProvider();

        private IServerComponentHost Host { get; }

        public void Write(TraceItemRt item)
        {
            try
            {
                var cmd = this.Command;
                if (cmd == null)
                {
                    // With no command built, Write does nothing.
                    return;
                }

                // Each call opens its own connection before taking the lock, so only parameter
                // filling and execution are serialized.
                using (var conn = this.Host.CreateAndOpenConnection(HostConnectionUsage.WriteWait))
                {
                    // The shared command is changed in place, so concurrent Write calls take a
                    // lock on it while setting values and executing.
                    lock (cmd)
                    {
                        this.SetParameters(cmd, item);
                        cmd.Connection = conn;
                        this.Provider.ExecuteNonQuery(cmd);
                    }
                }
            }
            catch (Exception ex)
            {
                if (this.Host != null)
                {
                    this.Host.RaiseErrorEvent(new ErrorInfo(ex), null);
                }
            }
        }

        private void InitailizeCommand()
        {
            var sqlInsert = new SqlInsert("ApiPublishingTrace");

            var properties = TraceItemRt.GetPropertiesInfo();
            properties.ForEach(x => sqlInsert.AddSetWithParam(x.Name));

            var cgi = this.DbInfo.CreateSqlCodeGenerator(sqlInsert);
            string insertStatement = cgi.GenerateSql();
            this.Command = this.Provider.CreateCommand(insertStatement);

            // Parameters are registered under the same property names that SetParameters later
            // uses to set values, so the two lists must come from the same property set.
            properties.ForEach(x => this.Provider.AddParameterType(this.Command, x.Name, x.PropertyType.GetCoreDbType()));
        }

        private void SetParameters(IDbCommand command, TraceItemRt item)
        {
            TraceItemRt.GetPropertiesInfo()
                .ForEach(x => this.Provider.SetParameterValue(command, x.Name, x.GetValue(item)));
        }
    }
}
