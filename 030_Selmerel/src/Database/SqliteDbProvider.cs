using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Globalization;
using System.Reflection;
using Selmerel.Core;
using Selmerel.Localization;
using Microsoft.Data.Sqlite;
using DataTable = System.Data.DataTable;
using Index = Selmerel.Core.Index;

namespace Selmerel.Database
{
    public class SqliteDbProvider : DbProviderBase, ICreatesDatabase, ISupportsBulkUpsert
    {
        /// <summary>
        /// One limit is shared by table and column names.
        /// </summary>
        private const    int      MaxNameLength     = 32;
        static private readonly Dictionary<string, string> _tempFileMappings     = new();
        static private readonly object                     _tempFileLock         = new();

        static SqliteDbProvider()
        {
            // This runs once per process before any provider instance exists, so the SQLitePCLRaw
            // native library is initialised before Microsoft.Data.Sqlite is used.
            SQLitePCL.Batteries.Init();
        }

        public SqliteDbProvider(IDbProviderDriver driver) : base(driver)
        {
            SupportsParameterizedQuery  = true;
            CurrentDateSql              = "date('now')";
            _ProviderType               = DataProviderType.Sqlite;
            CurrentUtcDateFunction      = "STRFTIME('%Y-%m-%d %H:%M:%f','now')";
            SupportsIndexIncludeColumns = false;
            UsesSelectForUpdate         = false;
            SupportsUpsert              = true;
            SupportsReverseEngineering  = false;
            NeedsDatabaseForConnection  = false;
            SupportsMappableConnectionString = true;
        }

        public override int MaxTableNameLength  => MaxNameLength;
        protected override string DataTypeColumnName { get { return Localizable.Strings.DATA_TYPE; } }

        public override int MaxColumnNameLength => MaxNameLength;

        public override int DefaultPort => 0;

        public override bool SupportsSequenceObjects => false;

        public override bool SupportsSystemGeneratedKeys => true;

        public void CreateDatabase(string filePath, DatabaseInfo info = null, bool exclusive = true)
        {
            Driver.CreateDatabase(filePath, info, exclusive);
        }

        public override string LimitRecords()
        {
            return $"LIMIT {Limit}";
        }

        public override void VerifyDatabaseInfo(DatabaseInfo info, bool CheckForDatabase)
        {
            base.VerifyDatabaseInfo(info, CheckForDatabase);

            if (!FilePath.FileExists(info.Database))
            {
                throw new DbProviderException(Localizable.Strings.FileDoesNotExist);
            }
        }

        public override IDbConnection CreateAndOpenConnection(DatabaseInfo dbInfo, IServerComponentHost? host = null, HostConnectionUsage hostUsage = default)
        {
            var path = dbInfo.Database ?? throw new CPException(Localizable.Messages.DatabaseIsNotProvided.Text);

            IDbConnection connection;
            if (CloudPath.IsCloudPath(path))
            {
                // A cloud file is worked on as a local copy. This branch does not register the
                // connection for tracking.
                var localPath = CopyToLocal(path);
                var newDbInfo = new DatabaseInfo(dbInfo)
                {
                    Database     = localPath,
                    DataProvider = DataProviderType.Sqlite
                };
                connection = base.CreateAndOpenConnection(newDbInfo, host, hostUsage);
            }
            else if (IsNetworkSQLitePath(path))
            {
                var localPath = CopyNetworkPathToLocal(path);
                var newDbInfo = new DatabaseInfo(dbInfo)
                {
                    Database     = localPath,
                    DataProvider = DataProviderType.Sqlite
                };
                connection = base.CreateAndOpenConnection(newDbInfo, host, hostUsage);

                // Track network connections for sync back on close
                TrackNetworkConnection(connection, localPath);
            }
            else
            {
                connection = base.CreateAndOpenConnection(dbInfo, host, hostUsage);
            }

            // The driver is expected to return a System.Data.SQLite connection; any other type
            // throws InvalidCastException here.
            var sqliteConn = (System.Data.SQLite.SQLiteConnection)connection;
            sqliteConn.EnableExtensions(true);
            var ext = this.GetVec0ExtensionPath(dbInfo);
            // The vector extension is optional: it is loaded only when the library file sits next
            // to the executable.
            if (!string.IsNullOrEmpty(ext) && File.Exists(ext)) {
                sqliteConn.LoadExtension(ext);
            }

            return connection;
        }

        private string GetVec0ExtensionPath(DatabaseInfo dbInfo)
        {
            // Determine platform extension
            string ext = JaldaLinContext.IsLinux ? "vec0.so" : "vec0.dll";

            // Get the directory of the current executable
            string exeDir = AppDomain.CurrentDomain.BaseDirectory;

            // Combine to get the full path
            return Path.Combine(exeDir, ext);
        }


        public void CreateFtsTable(string ftsTableName, IEnumerable<string> columns, DatabaseInfo dbInfo)
        {
            // Quote each column name and join them together
            var columnDef = string.Join(",\n    ", columns.Select(c => "\"" + c + "\""));

            var sql = $@"
                CREATE VIRTUAL TABLE {ftsTableName} USING fts4(
                    {columnDef}
                );";

            using (var connection = CreateAndOpenConnection(dbInfo))
            using (var command = CreateCommand(sql, connection))
            {
                ExecuteNonQuery(command);
            }
        }


        #region Network SQLite Support

        public static bool IsNetworkSQLitePath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return false;

            return IsNetworkPath(path);
        }

        private static bool IsNetworkPath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return false;

            // Check for network share paths
            // Windows: starts with \\ (e.g., \\server\share)
            // Mac: mounted volumes typically at /Volumes/ (network shares mounted there)
            // Or mapped network drives (starts with drive letter but might be network)
            
            // UNC paths (Windows network shares)
            if (path.StartsWith(@"\\"))
                return true;
                
            // Mac mounted volumes (network shares are typically mounted at /Volumes/)
            if (path.StartsWith("/Volumes/"))
                return true;

            // Check for mapped drives that might be network (this is a heuristic)
            if (path.Length >= 2 && char.IsLetter(path[0]) && path[1] == ':')
            {
                try
                {
                    var drive = new DriveInfo(path.Substring(0, 1));
                    return drive.DriveType == DriveType.Network;
                }
                catch
                {
                    return false;
                }
            }
            
            // Additional check for mounted network volumes on Mac
            // Check if path appears to be a network mount by checking for common network patterns
            if (path.Contains("/Volumes/") || path.Contains("smb://") || path.Contains("cifs://"))
            {
                return true;
            }
            
            // Check if this is a mounted network volume by examining the mount point
            // Network volumes on Mac typically have mount options showing the source is network
            if (IsNetworkMountedPath(path))
            {
                return true;
            }

            return false;
        }

        private static bool IsNetworkMountedPath(string path)
        {
            try
            {
                // Get the mount point for the path
                var directory = Path.GetDirectoryName(path);
                if (string.IsNullOrEmpty(directory))
                    return false;

                // On Mac, Check if this appears to be a mounted volume under /Volumes/
                if (JaldaLinContext.IsMac && directory.StartsWith("/Volumes/"))
                {
                    // For /Volumes/ paths, check if it's a network mount
                    // Network mounts typically have specific characteristics
                    // We can check the filesystem type by examining the path more deeply
                    
                    // Simple heuristic: if we can't find clear local file system indicators,
                    // and it's under /Volumes/, it's likely a network share on Mac
                    var fullPath = Path.GetFullPath(directory);
                    
                    // Check if there are network filesystem indicators in the mount point
                    // This is a basic approach - network volumes on Mac often have the server/share name in the volume name
                    if (fullPath.Contains("smb") || fullPath.Contains("afp") || fullPath.Contains("nfs"))
                    {
                        return true;
                    }
                    
                    // If it's mounted at /Volumes/ with a typical network share naming pattern
                    var volumeName = Path.GetFileName(directory);
                    if (!string.IsNullOrEmpty(volumeName))
                    {
                        // Network shares often have uppercase or specific naming patterns
                        // This is a heuristic check
                        if (volumeName.Contains("_") || volumeName.Contains("-") || volumeName.Length > 8)
                        {
                            return true;
                        }
                    }
                }
                
                // For other platforms, check mount points or other indicators  
                if (JaldaLinContext.IsLinux)
                {
                    // On Linux, check for common network mount points
                    if (directory.StartsWith("/mnt/") || directory.StartsWith("/media/"))
                    {
                        // Use path heuristics instead of reading /proc/mounts
                        return true; // Assume /mnt and /media are network mounts
                    }
                }
                
                if (JaldaLinContext.IsWindows)
                {
                    // On Windows, check if the directory is a UNC path
                    if (directory.StartsWith(@"\\") || directory.Contains("\\\\"))
                    {
                        return true;
                    }
                }
            }
            catch
            {
                // If we can't determine, assume it's local
                return false;
            }

            return false;
        }

        private static string CopyNetworkPathToLocal(string networkFilePath)
        {
            // Create local temp file for working with network database
            var tempSqliteFilePath = Path.ChangeExtension(TempFileManager.GetTempFileName("NetworkSQLite"), ".db");
            
            try
            {
                // Verify network file exists and try to copy it
                if (!File.Exists(networkFilePath))
                {
                    throw new FileNotFoundException($"Network SQLite database file not found: {networkFilePath}");
                }

                // Try to validate the file as a SQLite database first
                if (IsValidSqliteDatabase(networkFilePath))
                {
                    // File exists and is valid SQLite - copy it to local temp
                    File.Copy(networkFilePath, tempSqliteFilePath, overwrite: true);
                }
                else if (new FileInfo(networkFilePath).Length == 0)
                {
                    // File is empty - create a new database locally
                    // This allows "Save As Network Database" functionality
                    CreateNewSqliteDatabase(tempSqliteFilePath);
                }
                else
                {
                    throw new IOException($"Network SQLite database could not be opened: {networkFilePath}");
                }

                // Initialize the local database with required Selmerel structures
                InitializeDatabaseSchema(tempSqliteFilePath);

                // Store mapping for network synchronization
                lock (_tempFileLock)
                {
                    // The mapping from the temp path to the network path is what SyncToNetworkPath
                    // later uses to write the file back.
                    _tempFileMappings[tempSqliteFilePath] = networkFilePath;
                }

                return tempSqliteFilePath;
            }
            catch (Exception ex)
            {
                // Clean up temp file on error
                try
                {
                    if (File.Exists(tempSqliteFilePath))
                        File.Delete(tempSqliteFilePath);
                }
                catch { }

                // Every failure, including the missing-file case above, surfaces as a
                // DbProviderException after the partial temp file has been removed.
                throw new DbProviderException($"Failed to copy network SQLite database from {networkFilePath} to local path: {ex.Message}", ex);
            }
        }

        private static bool IsValidSqliteDatabase(string filePath)
        {
            try
            {
                // Check file exists and has content
                if (!File.Exists(filePath) || new FileInfo(filePath).Length == 0)
                    return false;

                // Try to open with SqliteConnection to validate format
                var testConnection = new SqliteConnection($"Data Source={filePath}");
                try
                {
                    testConnection.Open();

                    // Try a simple query to ensure it's a valid SQLite database
                    using var command = testConnection.CreateCommand();
                    command.CommandText = "SELECT name FROM sqlite_master WHERE type='table' LIMIT 1";
                    command.ExecuteScalar();

                    return true;
                }
                finally
                {
                    // Release the pooled handle so the file can be copied
                    testConnection.Close();
                    // Clearing the pool releases the pooled file handle, so File.Copy is not
                    // blocked by this validation connection.
                    SqliteConnection.ClearPool(testConnection);
                    testConnection.Dispose();
                }
            }
            catch
            {
                return false;
            }
        }

        private static void CreateNewSqliteDatabase(string localFilePath)
        {
            try
            {
                // Create new SQLite database file
                using var testConnection = new SqliteConnection($"Data Source={localFilePath}");
                testConnection.Open();
                // The database file is automatically created when we open the connection
                // We just need the file to exist, no additional setup needed at this point
            }
            catch (Exception ex)
            {
                throw new DbProviderException($"Failed to create new SQLite database at {localFilePath}: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Initialize the SQLite database with required Selmerel metadata tables and structures.
        /// </summary>
        private static void InitializeDatabaseSchema(string localFilePath)
        {
            try
            {
                // Add the Dictionary table that Selmerel requires for metadata
                using var connection = new SqliteConnection($"Data Source={localFilePath}");
                connection.Open();
                
                using var command = connection.CreateCommand();
                command.CommandText = @"
                CREATE TABLE IF NOT EXISTS Dictionary 
                ( 
                    [Key] TEXT NOT NULL COLLATE NOCASE,
                    [Value] BLOB,
                    PRIMARY KEY (Key) 
                )";
                // IF NOT EXISTS leaves an existing Dictionary table and its rows untouched.
                // Failures are swallowed below, so a copy that cannot be written still opens.
                command.ExecuteNonQuery();
            }
            catch (Exception)
            {
                // Don't fail - schema initialization isn't critical for basic operations
                // The metadata table will be created when Selmerel tries to save pipeline info
            }
        }

        private static void SyncToNetworkPath(string localFilePath)
        {
            string networkFilePath = null;
            lock (_tempFileLock)
            {
                // The mapping is removed before copying, so a second sync of the same local path
                // finds nothing and does no work.
                _tempFileMappings.Remove(localFilePath, out networkFilePath);
            }

            if (networkFilePath != null && File.Exists(localFilePath))
            {
                try
                {
                    // Add small delay to ensure file handles are released
                    System.Threading.Thread.Sleep(100);
                    File.Copy(localFilePath, networkFilePath, overwrite: true);
                }
                catch (Exception ex)
                {
                    // Try alternative approach: copy to a temporary location first
                    var tempBackupPath = localFilePath + ".backup";
                    try
                    {
                        if (File.Exists(localFilePath))
                        {
                            // On a failed copy, a ".backup" copy is left beside the local file,
                            // because the finally block below deletes the local file either way.
                            File.Copy(localFilePath, tempBackupPath, overwrite: true);
                        }
                    }
                    catch { }
                    
                    // Log the error but don't throw - better to lose sync than crash the app
                    System.Diagnostics.Debug.WriteLine($"Warning: Failed to sync network SQLite database to {networkFilePath}: {ex.Message}");
                }
                finally
                {
                    // The local working copy is deleted whether or not the copy back succeeded.
                    try
                    {
                        // Clean up local temp file
                        if (File.Exists(localFilePath))
                            File.Delete(localFilePath);
                    }
                    catch { }
                }
            }
        }

        #endregion

        private static string CopyToLocal(string sqliteFilePath)
        {
            var tempSqliteFilePath = Path.ChangeExtension(TempFileManager.GetTempFileName("FSTemp"), ".Car");
            using (var readStream = CPFileStream.CreateRead(sqliteFilePath))
            using (var writeStream = CPFileStream.CreateWrite(tempSqliteFilePath))
            {
                readStream.CopyTo(writeStream);
                readStream.Close();
                writeStream.Close();
                return tempSqliteFilePath;
            }
        }

        public override ISqlCodeGenerator CreateSqlCodeGenerator(SqlBase sql, DatabaseInfo? dbInfo = null)
        {
            return new SqlCodeGeneratorSqlite(sql, this, dbInfo);
        }

        public override string GetDetail(DatabaseInfo info, bool includeDatabase = true)
        {
            return string.Format(Localizable.Strings.SQLiteP0, info.Database);
        }

        public override void VerifyDatabaseInfo(DatabaseInfo info)
        {
            if (string.IsNullOrWhiteSpace(info.Database))
            {
                throw new CPException(Localizable.Messages.DatabaseIsNotProvided.Text);
            }
        }

        public override string GetRenameColumnScript(TableInfo info, string columnName, string newColumnName)
        {
            // A null result means no script is produced for renaming a column.
            return null;
        }

        public override string GetDropColumnScript(TableInfo info, string[] columnName)
        {
            return null;
        }

        public override string GetTruncateTableScript(TableInfo tableInfo)
        {
            // SQLite has no TRUNCATE, so all rows are deleted instead.
            return "DELETE FROM " + tableInfo.Name;
        }

        public override string GetDropIndexScript(Index index)
        {
            return "DROP INDEX " + index.Name;
        }

        public override string GetDropTableScript(TableInfo tableInfo)
        {
            return "DROP TABLE IF EXISTS " + BuildTableName(tableInfo);
        }

        public override string GetDateTimeString(DateTime dateTime, DatabaseInfo? dbInfo = null)
        {
            // DateTime.MinValue is emitted as SQL null. Other values are emitted as quoted text
            // with milliseconds, such as '2000-01-02 03:04:05.006'.
            return dateTime == DateTime.MinValue ? "null" : $"'{dateTime.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture)}'";
        }

        public override string[] GetCreateTableScript(Table table, bool isTemp, bool generatePrimaryKey = true)
        {
            var columns = new System.Text.StringBuilder();
            var isFirst = true;
            foreach (var column in table.Columns)
            {
                if (isFirst)
                {
                    isFirst = false;
                }
                else
                {
                    columns.Append(",\n");
                }

                columns.Append($"\t[{column.Name}] {GetColumnTypeString(column)}");

                if (!column.AllowsNull)
                {
                    columns.Append(" NOT NULL");
                }

                // NOCASE is added only to string columns that are not case-sensitive, so
                // comparisons and the key ignore ASCII case.
                if (column is { IsCaseSensitive: false, DataType: DataType.String })
                {
                    columns.Append(" COLLATE NOCASE");
                }
            }

            columns.Append("\n");

            if (table.PrimaryKeyColumns.Length != 0 & generatePrimaryKey)
            {
                for (var i = 0; i < table.PrimaryKeyColumns.Length; i++)
                {
                    var keyColumn = table.PrimaryKeyColumns[i];
                    // The first key column opens the PRIMARY KEY clause and later ones are
                    // comma-separated. Key names are appended in brackets.
                    columns.Append(i == 0 ? @",
PRIMARY KEY (" : ", ");
                    columns.Append($"[{keyColumn.Name}]");
                }

                columns.Append(")");
            }

            if (!isTemp)
            {
                var createScript = $@"CREATE TABLE IF NOT EXISTS {BuildTableName(table.Schema, table.Name)} 
( {columns} )
";
                return [createScript];
            }
            // A single '#' prefix is ensured, so a name that already starts with '#' is not
            // doubled.
            var tempTableName = table.Name[0] == '#' ? table.Name : "#" + table.Name;
            var script = $@"CREATE TEMP TABLE IF NOT EXISTS [{tempTableName}] 
( {columns} )
";
            return [script];
        }

        /// <summary>
        /// Populates the columns in the specified table using the information given by
        /// PRAGMA table_info.
        /// </summary>
        /// <param name = "dbInfo"></param>
        /// <param name = "connection"></param>
        /// <param name = "table">Table to populate columns in.</param>
        protected override void PopulateColumnSchema(DatabaseInfo dbInfo, DbConnection connection, Table table)
        {
            string script = "PRAGMA table_info(" + table.Name + ")";
            using (IDbCommand command = CreateCommand(script, connection))
            {
                command.CommandTimeout = dbInfo.CommandTimeOut;
                using (IDataReader reader = ExecuteReader(command))
                {
                    var dataTable = new DataTable();
                    dataTable.Load(reader);

                    int columnOrinalPosition = 0;
                    foreach (DataRow dataRow in dataTable.Rows)
                    {
                        var column = new TableColumn
                        {
                            Sequence               = columnOrinalPosition++,
                            Name                   = Convert.ToString(dataRow["name"]),
                            DbDataTypeName         = Convert.ToString(dataRow["type"]),
                            AllowsNull             = Convert.ToInt32(dataRow["notnull"]) == 0,
                            IsPrimaryKey           = Convert.ToInt32(dataRow["pk"]) != 0,
                            DbProviderType         = DataProviderType.Sqlite
                        };

                        var dbTypeName = column.DbDataTypeName;
                        if (!string.IsNullOrWhiteSpace(dbTypeName) && dbTypeName.Contains("("))
                        {
                            // "VARCHAR(50)" becomes type "VARCHAR" with Length 50. For
                            // "DECIMAL(10,2)" the text "10,2" is not an integer, so Length stays
                            // unset.
                            dbTypeName = dbTypeName.Left(dbTypeName.IndexOf("(", JaldaLinContext.Comparers.CaseSensitiveStringComparison));
                            var lengthString = column.DbDataTypeName?.GetRightOf("(")?.GetLeftOf(")");
                            if (ValueConverter.IsValueValidForType(lengthString, DataType.Integer.GetSystemType()))
                                column.Length = Convert.ToInt32(lengthString);
                        }

                        column.DbDataTypeName  = dbTypeName;
                        // The lookup uses the type name with its parenthesised part removed.
                        column.DataType        = DbTypeProcessor[dbTypeName].DataType;
                        column.CoreDbType      = column.DataType.GetSystemType().GetCoreDbType();
                        table.Columns.Add(column);
                    }
                }
            }
        }

        public override void PopulatePrimaryKeys(DatabaseInfo dbInfo, DbConnection connection, Table table)
        {
        }

        protected override void PopulateForeignKeys(DatabaseInfo dbInfo, DbConnection connection, Table table)
        {
            //excluded at ConversionCreatorFactory.
        }

        public override long? GetSystemGeneratedKey(IDbConnection? connection, IDbTransaction? transaction, string table = null,
                                                    string column = null)
        {
            try
            {
                var id = ExecuteScalar("SELECT last_insert_rowid()", connection, transaction);

                // last_insert_rowid is per connection. A null result is reported as 0.
                return id == null ? 0 : Convert.ToInt64(id);
            }
            catch (Exception ex)
            {
                throw new DbProviderException(ex.Message, ex);
            }
        }

        public override string[] GetTableListRestrictions(DatabaseInfo info, TableInfo? tableInfo = null)
        {
            // No restrictions are applied to the table list.
            return [null, null, null];
        }

        public override string[] GetColumnListRestrictions(IDbConnection connection, DatabaseInfo info, TableInfo tableInfo)
        {
            // Columns are restricted by table name only.
            return [tableInfo.Name, null, null, null];
        }

        /// <summary>
        /// The schema is ignored; names are used as given.
        /// </summary>
        public override string BuildTableName(string schema, string tableName)
        {
            return tableName;
        }

        public override string BuildColumnName(string columnName)
        {
            return columnName;
        }

        public override string GetParameterName(string nameSuffix)
        {
            return nameSuffix;
        }

        public override string GetParameterMarker(string name)
        {
            return "@" + name;
        }


        #region Clear connection pool

        // Track network SQLite connections for sync back to network path
        static private readonly Dictionary<IDbConnection, string> _networkConnections = new();
        static private readonly object _networkConnectionsLock = new();

        private static void TrackNetworkConnection(IDbConnection connection, string localFilePath)
        {
            lock (_networkConnectionsLock)
            {
                _networkConnections[connection] = localFilePath;
            }
        }

        private static void SyncNetworkConnection(IDbConnection connection)
        {
            string localFilePath = null;
            lock (_networkConnectionsLock)
            {
                if (_networkConnections.TryGetValue(connection, out localFilePath))
                {
                    _networkConnections.Remove(connection);
                }
            }

            if (localFilePath != null)
            {
                SyncToNetworkPath(localFilePath);
            }
        }

        public override void CloseConnection(IDbConnection connection)
        {
            // Sync runs before the base close. If either step throws, the base close is still
            // attempted once more, and any error from it is ignored.
            try
            {
                // Check if this is a network connection that needs syncing back to network path
                SyncNetworkConnection(connection);
                
                // Close the connection normally
                base.CloseConnection(connection);
            }
            catch (Exception)
            {
                // Ensure we still clean up properly even if sync fails
                try
                {
                    base.CloseConnection(connection);
                }
                catch { }
            }
        }

        /// <summary>
        /// Clears all pooled connections for the supplied SQLite database file.
        /// Releases file locks so the file can be deleted or overwritten cleanly
        /// before the import engine attempts a DELETE or CREATE on the same file.
        /// </summary>
        public static void ClearPoolForFile(string filePath)
        {
            ClearMsDataSqlitePoolForFile(filePath);
            ClearSystemDataSqlitePoolForFile(filePath);
        }

        private static void ClearMsDataSqlitePoolForFile(string filePath)
        {
            try
            {
                using var tempConn = new SqliteConnection(BuildMsSqliteConnectionString(filePath));
                SqliteConnection.ClearPool(tempConn);
            }
            catch
            {
            }
        }

        private static void ClearSystemDataSqlitePoolForFile(string filePath)
        {
            try
            {
                using var tempConn = new SQLiteConnection(BuildSystemSqliteConnectionString(filePath));
                SQLiteConnection.ClearPool(tempConn);
            }
            catch
            {
            }
        }

        private static string BuildMsSqliteConnectionString(string filePath)
        {
            var csb = new Microsoft.Data.Sqlite.SqliteConnectionStringBuilder
            {
                DataSource  = (filePath ?? "").Replace('\\', '/'),
                Mode        = Microsoft.Data.Sqlite.SqliteOpenMode.ReadWriteCreate,
            };
            return csb.ConnectionString;
        }

        private static string BuildSystemSqliteConnectionString(string filePath)
        {
            var csb = new System.Data.SQLite.SQLiteConnectionStringBuilder
            {
                DataSource  = (filePath ?? "").Replace('\\', '/'),
                Version     = 3,
                ReadOnly    = false
            };
            // Disable automatic UUID binary storage so GUIDs are stored as text,
            // consistent with writes done by the System.Data.SQLite driver.
            return csb.ConnectionString + ";BinaryGUID=False";
        }

        #endregion

        public static DatabaseInfo CreateDbInfoWithFilePath(string filePath)
        {
            // The extension comparison ignores case, so ".SQLITE" and ".sqlite" both pass.
            if(!FilePath.GetExtension(filePath).Equals(FileType.Sqlite.GetExtention(), StringComparison.InvariantCultureIgnoreCase))
            {
                throw new Exception("FileType is not sqlite");
            }
            return new DatabaseInfo
            {
                DataProvider = DataProviderType.Sqlite,
                FilePath = filePath
            };
        }





        #region ISupportUpsert methods

        public void ExecuteBulkUpsert(
            IDbConnection connection, IDbTransaction transaction,
            BulkInsertOptions options, string[] keyColumns)
        {
            try
            {
                PerformBulkUpsert(connection, options);
            }
            catch (DbException ex)
            {
                throw new DbProviderException(string.Format(Localizable.Messages.ErrorInBulkInsertCommand_P0.Text, ex.Message), ex);
            }
        }

        private void PerformBulkUpsert(IDbConnection conn, BulkInsertOptions opt)
        {
            // A null table, a table with no rows collection, or zero rows returns at once, so no
            // temporary table is created for an empty batch.
            if (!(opt.DataTable?.Rows?.Count > 0)) return;

            // 1. Create temporary table (columns only)
            var tempTable = $"temp_{opt.TableInfo.Name}_{Guid.NewGuid():N}";
            ExecuteNonQuery(
                $"CREATE TEMP TABLE {tempTable} AS SELECT * FROM {opt.TableName} WHERE 1=0",
                conn);

            // 2. Bulk insert into temp table (in memory only)
            BulkInsertIntoSqlite(conn, tempTable, opt.DataTable);

            // 3. Get column names
            var columns = opt.DataTable.Columns.Cast<DataColumn>().Select(c => c.ColumnName);
            var columnList = string.Join(", ", columns.Select(c => $"\"{c}\""));

            // 4. UPSERT from temp table
            var sql =
                $@"INSERT OR REPLACE INTO {opt.TableName} ({columnList})
                 SELECT {columnList} FROM {tempTable};";

            ExecuteNonQuery(sql, conn);
            // The temporary table is dropped only after the upsert succeeds. Temp tables are
            // private to the connection and vanish when it closes.
            ExecuteNonQuery($"DROP TABLE {tempTable}", conn);
        }

        private static void BulkInsertIntoSqlite(
            IDbConnection cnn,
            string table,
            DataTable data)
        {
            // All rows are inserted in one transaction, which is committed only after the last
            // row. An exception disposes the transaction without committing, so none of the batch
            // stays in the temp table.
            using (var tr = cnn.BeginTransaction())
            {
                // Prepare a parameterized INSERT statement
                var columns      = data.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();
                var columnList   = string.Join(", ", columns.Select(c => $"\"{c}\""));
                var paramList    = string.Join(", ", columns.Select(c => $"@{c}"));

                using (var cmd = cnn.CreateCommand())
                {
                    cmd.CommandText = $"INSERT INTO {table} ({columnList}) VALUES ({paramList});";
                    foreach (DataRow row in data.Rows)
                    {
                        // Parameters are rebuilt for every row so a vector column can switch its
                        // DbType to Binary independently per value.
                        cmd.Parameters.Clear();
                        foreach (var col in columns)
                        {
                            var param = cmd.CreateParameter();
                            param.ParameterName = "@" + col;
                            var value = row[col];
                            // Convert float[] (and double[] without norm precision concern) to
                            // float32 binary blobs for sqlite-vec vec_distance_cosine.
                            if (value is float[] floatVec)
                            {
                                param.Value  = FloatArrayToBlob(floatVec);
                                param.DbType = DbType.Binary;
                            }
                            else if (value is double[] doubleVec)
                            {
                                param.Value  = DoubleArrayToBlob(doubleVec);
                                param.DbType = DbType.Binary;
                            }
                            else
                                param.Value = value ?? DBNull.Value;
                            cmd.Parameters.Add(param);
                        }
                        cmd.ExecuteNonQuery();
                    }
                    tr.Commit();
                }
            }
        }

        #endregion

        public override void SetValue<T>(SqlColumn column, object obj, IDataReader reader, PropertyInfo info, DatabaseInfo dbInfo)
        {
            var value = reader[column.Name];

            // sqlite-vec returns float[] columns as byte[] BLOBs; decode back to
            // IEEE 754 float32 arrays so property setters receive the expected type.
            if (info.PropertyType == typeof(float[]))
            {
                // A value that is not a byte array, such as DBNull, yields an empty array rather
                // than null, so the property is always set to a non-null array.
                var floats = value is byte[] blob ? BlobToFloatArray(blob) : Array.Empty<float>();
                info.SetValue(obj, floats, null);
                return;
            }

            if (info.PropertyType == typeof(double[]))
            {
                var blob    = value as byte[];
                var floats  = blob == null ? Array.Empty<float>() : BlobToFloatArray(blob);
                // Double vectors are stored as float32 blobs, so a value read back is the widened
                // float, not the double originally written.
                var doubles = Array.ConvertAll(floats, f => (double)f);
                info.SetValue(obj, doubles, null);
                return;
            }

            if (info.PropertyType == typeof(Guid) || info.PropertyType == typeof(Guid?))
            {
                // GUIDs are parsed from text, which matches the BinaryGUID=False connection
                // setting. A NULL column becomes Guid.Empty, even for a Guid? property.
                var guidValue = value is DBNull ? Guid.Empty : new Guid(value.ToString());
                info.SetValue(obj, guidValue, null);
                return;
            }

            base.SetValue<T>(column, obj, reader, info, dbInfo);
        }

        // Helpers for float[] <-> byte[] (IEEE 754 float32 little-endian)-

        private static byte[] FloatArrayToBlob(float[] values)
        {
            // Each float32 takes four bytes, so a 3-element vector becomes a 12-byte blob.
            // Buffer.BlockCopy copies the in-memory representation unchanged, so the blob carries
            // the native byte order of the running process.
            var bytes = new byte[values.Length * 4];
            Buffer.BlockCopy(values, 0, bytes, 0, bytes.Length);
            return bytes;
        }

        /// <summary>
        /// Doubles are narrowed to float32 before encoding, so precision beyond float range is
        /// lost. For example, 0.1 is stored as the nearest float, 0.100000001490116.
        /// </summary>
        private static byte[] DoubleArrayToBlob(double[] values) =>
            FloatArrayToBlob(Array.ConvertAll(values, d => (float)d));

        private static float[] BlobToFloatArray(byte[] bytes)
        {
            var floats = new float[bytes.Length / 4];
            // The float array holds bytes.Length / 4 elements, four bytes per float32 value, so a
            // 12-byte blob becomes three floats. Buffer.BlockCopy copies raw memory, so the bytes
            // are read in the machine's native float layout.
            Buffer.BlockCopy(bytes, 0, floats, 0, bytes.Length);
            return floats;
        }
    }
}
