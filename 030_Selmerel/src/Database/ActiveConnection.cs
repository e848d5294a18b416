using System;
using System.Data.Common;
using Selmerel.Core;

namespace Selmerel.Database
{
    /// <summary>
    /// A database connection registered in <see cref="ActiveConnections"/> while it is open.
    /// </summary>
    public class ActiveConnection
    {
        public DbConnection Connection { get; set; }

        public DatabaseInfo DbInfo { get; set; }

        public IServerComponentHost Host { get; set; }

        public HostConnectionUsage Usage { get; set; }

        /// <summary>
        /// Id of the job the connection was opened for (DatabaseInfo.JobId).
        /// </summary>
        public long JobId { get; set; }

        public string ConnectionString { get; set; }

        public DateTime RegisteredDtTm { get; set; }

        /// <summary>
        /// Call stack of the code that opened the connection; recorded only in QA, debug or
        /// instrumentation mode.
        /// </summary>
        public string StackInfo { get; set; }
    }
}
