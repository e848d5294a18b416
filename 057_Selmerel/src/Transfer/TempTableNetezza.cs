/*
 * Loads rows into a temporary table on Netezza by writing them as pipe-delimited text into a temp
 * file, then running an INSERT ... SELECT FROM EXTERNAL statement over that file. OnInitialize
 * builds a delimited layout from the database layout and opens the first file. Each OnAddRecord
 * writes one row; once the file holds BatchCount rows, ManageDelimitedWriter swaps in a new file
 * and loads the full one. OnClose loads whatever remains and deletes the current file. A static
 * reader-writer lock lets record writes run together while swaps and closing run alone, and a
 * separate lock serialises database loads.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal class TempTableNetezza : TempTableWithArray
    {
        /// <summary>
        /// Held during each load so only one external-table insert runs at a time for this
        /// instance.
        /// </summary>
        readonly object _DbLocker = new object();
        /// <summary>
        /// Guards the re-check and swap of the current file in ManageDelimitedWriter.
        /// </summary>
        readonly object _DelimitedLock = new object();
        private DelimitedLayout _DelimitedLayout;
        private DelimitedWriter _DelimitedWriter;
        private string _TempFilePath;
        /// <summary>
        /// Static, so shared by every instance: a file swap or close in one temp table also waits
        /// for record writes in any other.
        /// </summary>
        static readonly ReaderWriterLockSlim _ReaderWriterLock = new ReaderWriterLockSlim();

        public TempTableNetezza(TableWriterContext context)
             : base(context)
        {
        }

        /// <summary>
        /// Opens the first temp file here, so a file exists before the first record arrives.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();
            BuildBulkWriter();
        }

        /// <summary>
        /// Runs the provider's create-table scripts in order on a pooled connection, each labelled
        /// as table creation, and returns the connection even if a script fails.
        /// </summary>
        protected override void CreateDatabaseTable()
        {
            var provider = ConnectionPool;
            var connection = provider.AcquireConnection();

            var commands = new List<SqlCommandWithDescription>();

            try
            {
                var scripts = Provider.GetCreateTableScript(Table, true, true);
                foreach (var script in scripts)
                {
                    commands.Add(new SqlCommandWithDescription
                    {
                        CommandText = script,
                        Description = Localization.Localizable.Strings.CreatingTable
                    });
                }
                ExecuteScript(commands, connection);
            }
            finally
            {
                if (connection != null)
                {
                    provider.ReleaseConnection(connection);
                }
            }
        }

        private void BuildBulkWriter()
        {
            CreateDelimitedLayout();
            CreateDelimitedWriter();
        }

        /// <summary>
        /// Writes under the shared read lock, so several callers may write at once while a swap or
        /// close is excluded.
        /// </summary>
        protected override void OnAddRecord(RecordObject record)
        {
            _ReaderWriterLock.EnterReadLock();
            try
            {
                // Meta is switched to the delimited layout only for this write. The finally block
                // restores DbLayout even when writing fails and marks the record as inserted.
                record.Meta = _DelimitedLayout;
                _DelimitedWriter.Process(record);
            }
            finally
            {
                _ReaderWriterLock.ExitReadLock();
                record.Meta = DbLayout;
                record.DatabaseAction = DatabaseAction.Inserted;
            }

            // Runs after the read lock is released, because a swap takes the write lock and
            // ReaderWriterLockSlim does not allow a held read lock to be upgraded.
            ManageDelimitedWriter(false, true);
        }

        /// <summary>
        /// Passes createAnother false, so no new file is opened and no load starts here; rows still
        /// in the current file are loaded by OnClose.
        /// </summary>
        protected override void OnCompleteAdding()
        {
            ManageDelimitedWriter(true, false);
        }

        /// <summary>
        /// Holds the write lock for the whole close, so no record write can run while the last file
        /// is loaded and deleted.
        /// </summary>
        protected override void OnClose()
        {
            _ReaderWriterLock.EnterWriteLock();
            try
            {
                if (_DelimitedWriter.IsOpen)
                {
                    _DelimitedWriter.Close();
                    // IndexLastWritten of 0 means the file has no rows, so no load statement is
                    // sent.
                    if (_DelimitedWriter.IndexLastWritten > 0)
                    {
                        WriteToDatabase(_TempFilePath);
                    }
                }

                base.OnClose();

                // The file may already be gone, since WriteToDatabase deletes what it loads; a
                // failure to delete is ignored.
                try
                {
                    if (!string.IsNullOrEmpty(_TempFilePath) && FilePath.FileExists(_TempFilePath))
                    {
                        FilePath.DeleteFile(_TempFilePath);
                    }
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                _ReaderWriterLock.ExitWriteLock();
            }
        }

        private void CreateDelimitedLayout()
        {
            var converter = new LayoutConverter();
            // Timestamps are written with microsecond precision.
            _DelimitedLayout = converter.CreateDelimitedLayout(DbLayout, new DefaultFormats
            {
                DateTimeFormat = "yyyy-MM-dd HH:mm:ss.ffffff"
            });

            for (var i = 0; i < _DelimitedLayout.Fields.Count; i++)
            {
                // Only fields that are columns of Table are written, the same filter Build applies
                // to its column list.
                _DelimitedLayout.Fields[i].IsWritable = Table.Columns.Contains(_DelimitedLayout.Fields[i].Name);
            }

            SetDelimitedWriterOptions();
        }

        private void SetDelimitedWriterOptions()
        {
            var opts = _DelimitedLayout.WriterOptions;
            opts.FirstRowContainsHeaders = false;
            // Pipe delimiter, matching DELIM '|' in the statement Build produces.
            opts.FieldDelimiter = "|";
            opts.MaintainOriginalSequenceForWriting = false;
            opts.NullText = "NULL";
            opts.QuoteChar = '\"';
            var enc = DbLayout.WriterOptions.BulkLoadFileEncoding;
            // An empty or blank BulkLoadFileEncoding falls back to ASCII.
            if (string.IsNullOrWhiteSpace(enc)) enc = Encoding.ASCII.WebName;
            opts.Encoding = enc;
            opts.AlwaysWriteQuoteChar = false;
            opts.WriteNullNumericValuesAsZeros = DbLayout.WriterOptions.WriteNullNumericValuesAsZeros;
            opts.WriteNullStringAsEmptyString = DbLayout.WriterOptions.WriteNullStringAsEmptyString;
        }

        /// <summary>
        /// Each call takes a fresh temp file name and replaces _TempFilePath, so a caller that
        /// still needs the old path must read it first.
        /// </summary>
        private void CreateDelimitedWriter()
        {
            _TempFilePath = GetTempFileName(nameof(TempTableNetezza));
            _DelimitedWriter = new DelimitedWriter(_DelimitedLayout.WriterOptions, _TempFilePath);
            _DelimitedWriter.Open();
        }

        /// <summary>
        /// Rotates the file when it holds at least BatchCount rows, or on forceFlush. The first
        /// test runs without the lock and is repeated inside it, so only one caller swaps a given
        /// file. Example with BatchCount 1000: after 999 rows it returns early; at 1000 the checks
        /// pass, CrateDelimitedWriter opens a new file and returns the old path, and that file is
        /// loaded outside the lock.
        /// </summary>
        private void ManageDelimitedWriter(bool forceFlush, bool createAnother)
        {
            // no need to create another if not necessary
            if (BatchCount > _DelimitedWriter.IndexLastWritten && !forceFlush)
            {
                return;
            }

            var filePath = string.Empty;

            lock (_DelimitedLock) // danger of being stale
            {
                // no need to create another if already created
                if (_DelimitedWriter.IndexLastWritten < BatchCount && !forceFlush)
                {
                    return;
                }

                // no need to create another and write if nothing was written
                if (_DelimitedWriter.IndexLastWritten == 0)
                {
                    return;
                }

                // Without createAnother the path stays empty, so nothing is loaded below.
                if (createAnother)
                {
                    filePath = CrateDelimitedWriter();
                }
            }

            if (!string.IsNullOrEmpty(filePath))
            {
                WriteToDatabase(filePath);
            }
        }

        /// <summary>
        /// Under the write lock, closes the current file and opens a new one, returning the closed
        /// file's path for loading.
        /// </summary>
        private string CrateDelimitedWriter()
        {
            _ReaderWriterLock.EnterWriteLock();
            string returnVal;
            try
            {
                returnVal = _TempFilePath;
                _DelimitedWriter.Close();
                CreateDelimitedWriter(); // create another
            }
            finally
            {
                _ReaderWriterLock.ExitWriteLock();
            }

            return returnVal;
        }

        /// <summary>
        /// Wraps any load failure in TransferException, and deletes the file whether the load
        /// worked or not; delete errors are ignored.
        /// </summary>
        private void WriteToDatabase(string filePath)
        {
            try
            {
                lock (_DbLocker)
                {
                    SendDataToDatabase(filePath);
                }
            }
            catch (Exception e)
            {
                throw new TransferException(e.Message, e);
            }
            finally
            {
                try
                {
                    if (FilePath.FileExists(filePath))
                    {
                        FilePath.DeleteFile(filePath);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Runs the Build statement on a pooled connection within the current Transaction, wrapping
        /// failures in DbProviderException with a localized message, which WriteToDatabase then
        /// wraps again.
        /// </summary>
        private void SendDataToDatabase(string filePath)
        {
            // Backslashes become forward slashes, so C:\tmp\a.txt becomes C:/tmp/a.txt.
            var sql = Build(filePath.Replace("\\", "/"));

            try
            {
                using (var command = DbLayout.DbInfo.GetProvider().CreateCommand(sql))
                {
                    var connection = ConnectionPool.AcquireConnection();
                    try
                    {
                        command.Connection = connection;
                        command.Transaction = Transaction;
                        DbLayout.DbInfo.GetProvider().ExecuteNonQuery(command);
                    }
                    finally
                    {
                        ConnectionPool.ReleaseConnection(connection);
                    }
                }
            }
            catch (Exception e)
            {
                throw new DbProviderException(string.Format(Localization.Localizable.Messages.ErrorExecutingBulkInsert_P0.Text, e.Message), e);
            }
        }

        /// <summary>
        /// With table T and columns A and B, Build yields INSERT INTO T ( A, B) SELECT * FROM
        /// EXTERNAL 'path' ( A t1, B t2) USING (...). Here t1 and t2 are the provider's type
        /// strings for those fields.
        /// </summary>
        string Build(string filePath)
        {
            var provider = DbLayout.DbInfo.GetProvider();

            var sqlInsert = new StringBuilder("INSERT INTO " + TableName);
            var sqlFields = new StringBuilder();
            var sqlDataTypes = new StringBuilder();

            sqlFields.Append(" ( ");
            sqlDataTypes.Append(" ( ");

            var isFirst = true;
            for (var i = 0; i < DbLayout.Fields.Count; ++i)
            {
                var field = (DbLayoutField)DbLayout.Fields[i];
                // Skips fields that are not columns of Table; with no Table, every field is
                // considered.
                if (Table is not null && !Table.Columns.Contains(field.Name))
                {
                    continue;
                }

                var fieldInsert = BuildFieldInsert(field);
                if (string.IsNullOrEmpty(fieldInsert?.FieldName))
                {
                    continue;
                }

                // A separator goes before every column except the first.
                if (isFirst)
                {
                    isFirst = false;
                }
                else
                {
                    sqlFields.Append(", ");
                    sqlDataTypes.Append(", ");
                }

                sqlFields.Append(fieldInsert.FieldName);
                sqlDataTypes.Append($"{fieldInsert.FieldName} {provider.GetColumnTypeString(field)}");
            }

            sqlFields.Append(") ");
            sqlDataTypes.Append(") ");
            sqlInsert.Append(sqlFields);
            sqlInsert.Append($"SELECT * FROM EXTERNAL '{filePath}' {sqlDataTypes} USING (DELIM '|' REMOTESOURCE 'ODBC' encoding 'internal' ctrlchars true ) ");

            return sqlInsert.ToString();
        }

        /// <summary>
        /// Only the provider-built column name is filled in; an empty name makes Build skip the
        /// field.
        /// </summary>
        private FieldInsert BuildFieldInsert(DbLayoutField field)
        {
            var fieldInsert = new FieldInsert
            {
                FieldName = DbLayout.DbInfo.GetProvider().BuildColumnName(field.ColumnName)
            };

            return fieldInsert;
        }

        private class FieldInsert
        {
            public string FieldName;
        }
    }
}
