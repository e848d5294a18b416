/*
 * Streams query results as QueryDataObject instances: the constructor opens its own connection,
 * runs the SQL and keeps the data reader, and each ReadNext clones a prototype data object and
 * fills it with the current row. PeekNext looks one row ahead by buffering a row that the next
 * ReadNext hands back first. Close releases the reader, command and owned connection once, and
 * Dispose and the constructor's failure paths both go through it. Terminate cancels the running
 * command from outside the read loop.
 */
using System;
using System.Data;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Oql
{
    public class QueryObjectReader : DisposableBase
    {
        readonly IDbConnection _Connection;
        readonly QueryDataObject _DataObject;
        readonly bool _OwnsConnection;
        IDbCommand _Command;
        bool _IsClosed;
        QueryDataObject _LastPeeked;

        IDataReader _Reader;

        TraceWriter _TraceWriter = TraceWriter.Null;

        /// <summary>
        /// Any failure after the connection opens, including inside CreateReader, closes what was
        /// opened before the exception leaves; provider DbExceptions are rewrapped as
        /// RuleQueryException, others pass through unchanged.
        /// </summary>
        internal QueryObjectReader(QueryDataObject ruleObject, string sql, DatabaseInfo dbInfo, TraceWriter writer,
            string name)
        {
            var dbProvider = dbInfo.GetProvider();

            try
            {
                Name = name;
                _DataObject = ruleObject;
                _Connection = dbInfo.CreateAndOpenConnection(-1, HostConnectionUsage.Other);
                // Marks the connection as owned so Close shuts it; set straight after opening so a
                // later failure still closes it.
                _OwnsConnection = true;
                CreateReader(sql, _Connection, dbProvider, dbInfo, writer);
            }
            catch (System.Data.Common.DbException ex)
            {
                Close();
                throw new RuleQueryException(ex.Message, ex);
            }
            catch
            {
                Close();
                throw;
            }
        }

        public string Name { get; set; }

        [XmlIgnore]
        public TraceWriter TraceWriter
        {
            get => _TraceWriter;
            set => _TraceWriter = value;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Close();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The trace writer is stored first so both trace events go to the caller's writer; ODBC
        /// provider errors become RuleQueryException.
        /// </summary>
        private void CreateReader(string sql, IDbConnection connection, IDbProvider provider, DatabaseInfo dbInfo,
            TraceWriter writer)
        {
            try
            {
                TraceWriter = writer;

                TraceWriter.WriteActionTraceSql(TraceEvent.DbQueryStarting, Name, sql);
                var command = _Command = provider.CreateCommand(sql, connection);
                command.CommandTimeout = dbInfo.CommandTimeOut;
                _Reader = provider.ExecuteReader(command);
                TraceWriter.WriteActionTrace(TraceEvent.DbQueryResultReturned, Name, sql);
            }
            catch (OdbcDbProviderException ex)
            {
                throw new RuleQueryException(ex.Message, ex);
            }
        }

        public QueryDataObject ReadNext()
        {
            try
            {
                if (_Reader == null || _Reader.IsClosed)
                    throw new RuleQueryException(Localizable.Messages.QueryObjectReaderIsNotOpen.Text);

                // A row fetched by PeekNext is returned here without advancing the reader, so
                // peeking never skips a row.
                if (_LastPeeked != null)
                {
                    var temp = _LastPeeked;
                    _LastPeeked = null;
                    return temp;
                }

                // A failed Read ends with null, also after Terminate has been called.
                if (!_Reader.Read())
                    return null;

                // Cloning gives each row its own object graph; setting ValueArray passes the same
                // array on to the clone's referenced objects and temporary parent, so every
                // element reads its value by dependency index from this one row.
                var newDataObject = _DataObject.Clone();
                newDataObject.ValueArray = GetValueArray();

                return newDataObject;
            }
            catch (System.Data.Common.DbException ex)
            {
                throw new CPException(ex.Message, ex);
            }
        }

        private object[] GetValueArray()
        {
            var values = new object[_Reader.FieldCount];

            for (var i = 0; i < _Reader.FieldCount; i++)
            {
                // Database nulls become plain null so GetValue's null checks apply; field i is
                // read by position into slot i.
                values[i] = _Reader[i] is DBNull ? null : _Reader[i];
            }

            return values;
        }

        public void Close()
        {
            if (_IsClosed) return;

            try
            {
                // Set before anything is closed, so a second call, such as from Dispose after a
                // failed constructor, returns at once even if closing threw the first time.
                _IsClosed = true;

                if (_Reader != null && !_Reader.IsClosed)
                {
                    _Reader.Close();
                    _Command?.Dispose();
                }
            }
            finally
            {
                // Runs even when closing the reader or disposing the command throws, so the owned
                // connection is not left open.
                if (_OwnsConnection)
                    _Connection?.Close();
            }
        }

        internal QueryDataObject PeekNext()
        {
            // Reads only when nothing is buffered; at end of data ReadNext gives null, so nothing
            // stays buffered and a later peek reads again.
            if (_LastPeeked == null)
            _LastPeeked = ReadNext(); 

            return _LastPeeked;
        }

        internal void Terminate()
        {
            try
            {
                // Any exception from Cancel is swallowed, so calling this when no command is
                // running or after Close does not throw.
                _Command?.Cancel();
            }
            catch (Exception)
            {                
            }
        }
    }
}
