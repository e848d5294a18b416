using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Database
{
    /// <summary>
    /// Registry of the database connections opened through a provider with a DatabaseInfo. A
    /// connection leaves the registry when it is closed or disposed.
    /// </summary>
    public class ActiveConnections
    {
        private readonly ConcurrentDictionary<DbConnection, ActiveConnection> _Connections = new();

        public int Count => _Connections.Count;

        public void Register(DbConnection connection, DatabaseInfo dbInfo, IServerComponentHost host,
            HostConnectionUsage usage)
        {
            var info = new ActiveConnection
            {
                Connection = connection,
                DbInfo = dbInfo,
                Host = host,
                Usage = usage,
                JobId = dbInfo?.JobId ?? 0,
                ConnectionString = connection.ConnectionString,
                RegisteredDtTm = DateTime.Now,
                StackInfo = JaldaLinContext.IsQaOrDebugOrInstrumentationOn ? new StackTrace(2).ToString() : null
            };

            if (_Connections.TryAdd(connection, info))
            {
                connection.StateChange += OnStateChange;
                connection.Disposed += OnDisposed;
            }
            else
            {
                _Connections[connection] = info;
            }
        }

        public void Unregister(DbConnection connection)
        {
            if (connection == null)
                return;

            if (_Connections.TryRemove(connection, out _))
            {
                connection.StateChange -= OnStateChange;
                connection.Disposed -= OnDisposed;
            }
        }

        /// <summary>
        /// Returns the usage the connection was registered with; Other for a connection that is not
        /// registered.
        /// </summary>
        public HostConnectionUsage GetRepositoryUsage(IDbConnection connection)
        {
            return connection is DbConnection dbConnection && _Connections.TryGetValue(dbConnection, out var info)
                ? info.Usage
                : HostConnectionUsage.Other;
        }

        /// <summary>
        /// Returns the host the connection was registered with, or null.
        /// </summary>
        public IServerComponentHost GetHost(IDbConnection connection)
        {
            return connection is DbConnection dbConnection && _Connections.TryGetValue(dbConnection, out var info)
                ? info.Host
                : null;
        }

        /// <summary>
        /// Returns the connections that are open for the given job.
        /// </summary>
        public IEnumerable<ActiveConnection> GetConnectionInfos(long jobId)
        {
            return _Connections.Values.Where(item => item.JobId == jobId);
        }

        /// <summary>
        /// Returns a snapshot table with one row per open connection.
        /// </summary>
        public AObject GetDataSetDetailed()
        {
            var aob = new AObject();
            var type = new AType { name = "ActiveConnections" };

            type.AddColumn("Connection", DataType.String);
            type.AddColumn("Usage", DataType.String);
            type.AddColumn("JobId", DataType.Integer);
            type.AddColumn("Time", DataType.Date);
            type.AddColumn("Location", DataType.String);
            aob.Types.Add(type);

            foreach (var info in _Connections.Values)
            {
                aob.AddRow(type, info.DbInfo?.ToString(), info.Usage.ToString(), info.JobId, info.RegisteredDtTm,
                    info.StackInfo);
            }

            return aob;
        }

        private void OnStateChange(object sender, StateChangeEventArgs e)
        {
            if (e.CurrentState == ConnectionState.Closed)
                Unregister(sender as DbConnection);
        }

        private void OnDisposed(object sender, EventArgs e)
        {
            Unregister(sender as DbConnection);
        }
    }
}
