/*
 * Keeps daily date partitions of a table in step with time: EnsureFuturePartitionsExist creates
 * missing partitions from today (UTC) through a number of days ahead, and DropExpiredPartitions
 * removes those older than a cutoff. Every operation branches on the provider type. On PostgreSQL
 * a partition is a child table named Name_yyyyMMdd and is found in pg_tables; any other provider
 * takes the SQL Server path, where a partition is a boundary value of the function
 * pf_Name_CreateDtTm under scheme ps_Name_CreateDtTm. Lookups run on their own connections. Each
 * creation commits separately through ExecuteSql, while all drops of one call share one
 * transaction and commit or roll back together.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace Selmerel.Core.Database
{
    /// <summary>
    /// Manages table partitioning operations including creation and deletion of partitions.
    /// Supports SQL Server datetime datatype partitioning.
    /// </summary>
    public class TablePartitionManager(
        DatabaseInfo dbInfo)
    {
        /// <summary>
        /// Declared before _provider on purpose: field initializers run in textual order, so a null
        /// dbInfo throws ArgumentNullException here before GetProvider() would be called on it.
        /// </summary>
        private readonly DatabaseInfo _dbInfo = dbInfo ?? throw new ArgumentNullException(nameof(dbInfo));
        /// <summary>
        /// Fetched once per instance; its ProviderType chooses the PostgreSQL or SQL Server path in
        /// every method, and it creates and executes all commands.
        /// </summary>
        private readonly IDbProvider _provider = dbInfo.GetProvider();
        /// <summary>
        /// Checks each UTC day from today through today + daysAhead inclusive, so the default of 30
        /// covers 31 days. Existing partitions are read once and missing days are created one at a
        /// time, each committed on its own, so a failure stops the loop but keeps the earlier
        /// creations. A negative daysAhead puts endDate before startDate and the loop creates
        /// nothing.
        /// </summary>
        public void EnsureFuturePartitionsExist(TableInfo tableInfo, int daysAhead = 30)
        {
            DateTime startDate = DateTime.UtcNow.Date;
            DateTime endDate = startDate.AddDays(daysAhead);

            // Get all existing partitions in the range
            HashSet<DateTime> existingPartitions = GetExistingPartitions(tableInfo, startDate, endDate);

            // For each day in the range, ensure partition exists
            for (DateTime currentDate = startDate; currentDate <= endDate; currentDate = currentDate.AddDays(1))
            {
                // DateTime equality compares ticks and ignores Kind, so a UTC loop date matches
                // the Unspecified midnight dates parsed from names or read from the catalog.
                if (!existingPartitions.Contains(currentDate))
                {
                    CreatePartition(tableInfo, currentDate);
                }
            }
        }

        /// <summary>
        /// Gets all existing partition dates within the specified range.
        /// </summary>
        private HashSet<DateTime> GetExistingPartitions(TableInfo tableInfo, DateTime startDate, DateTime endDate)
        {
            var existingPartitions = new HashSet<DateTime>();

            // PostgreSQL: Query pg_tables for partition table names
            if (_provider.ProviderType == DataProviderType.PostgreSql)
            {
                // This is the same fixed-width digit form that GetPartitionName produces, so
                // comparing names as text follows date order: year, then month, then day.
                string startDateYyyyMMdd = startDate.ToString("yyyyMMdd");
                string endDateYyyyMMdd = endDate.ToString("yyyyMMdd");
                // A blank schema falls back to public. Every PostgreSQL method applies the same
                // fallback, so lookups, creates and drops all target the same schema.
                string pgSchema = string.IsNullOrWhiteSpace(tableInfo.Schema) ? "public" : tableInfo.Schema;
                
                // The upper bound is exclusive, so the partition for endDate itself never appears
                // in the set. The caller then tries to create it, and CREATE TABLE IF NOT EXISTS
                // turns that into a no-op when the table already exists.
                string sql = $@"
                SELECT tablename 
                FROM pg_tables 
                WHERE schemaname = '{EscapeLiteral(pgSchema)}' 
                AND tablename LIKE '{EscapeLiteral(tableInfo.Name)}_%'
                AND tablename >= '{EscapeLiteral(tableInfo.Name)}_{startDateYyyyMMdd}'
                AND tablename < '{EscapeLiteral(tableInfo.Name)}_{endDateYyyyMMdd}'";

                using (IDbConnection conn = _dbInfo.CreateAndOpenConnection())
                using (IDbCommand cmd = _provider.CreateCommand(sql, conn))
                using (IDataReader reader = _provider.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        // Skips the table name and one separator character. A remainder that is
                        // not exactly yyyyMMdd fails TryParseExact and is ignored instead of
                        // throwing.
                        string partitionName = reader[0].ToString();
                        // Extract date from table name: "TableName_yyyyMMdd"
                        if (DateTime.TryParseExact(
                            partitionName.Substring(tableInfo.Name.Length + 1),
                            "yyyyMMdd",
                            null,
                            System.Globalization.DateTimeStyles.None,
                            out DateTime partitionDate))
                        {
                            existingPartitions.Add(partitionDate.Date);
                        }
                    }
                }
                
                return existingPartitions;
            }

            // SQL Server: Query partition function boundary values
            string partitionFunctionName = GetPartitionFunctionName(tableInfo);
            // Upper bound is endDate plus one day, exclusive, so this path includes the endDate
            // boundary. Each boundary found counts as that day's partition.
            string sqlServerSql = $@"
                SELECT CAST(prv.value AS DATETIME) AS boundary_value
                FROM sys.partition_range_values prv
                INNER JOIN sys.partition_functions pf ON prv.function_id = pf.function_id
                WHERE pf.name = '{EscapeLiteral(partitionFunctionName)}'
                AND CAST(prv.value AS DATETIME) >= '{SqlDateTime(startDate)}'
                AND CAST(prv.value AS DATETIME) < '{SqlDateTime(endDate.AddDays(1))}'
                ORDER BY CAST(prv.value AS DATETIME)";

            using (IDbConnection conn = _dbInfo.CreateAndOpenConnection())
            using (IDbCommand cmd = _provider.CreateCommand(sqlServerSql, conn))
            using (IDataReader reader = _provider.ExecuteReader(cmd))
            {
                while (reader.Read())
                {
                    // Truncating to the day means a boundary with a time part still marks its
                    // whole day as present.
                    DateTime boundaryDate = Convert.ToDateTime(reader[0]).Date;
                    existingPartitions.Add(boundaryDate);
                }
            }

            return existingPartitions;
        }

        /// <summary>
        /// Creates a partition for the specified date.
        /// Supports both SQL Server (datetime-based RANGE) and PostgreSQL (daily table partitioning).
        /// </summary>
        private void CreatePartition(TableInfo tableInfo, DateTime partitionDate)
        {
            string partitionName = GetPartitionName(tableInfo, partitionDate);
            DateTime startDate = partitionDate.Date;
            // Only the PostgreSQL statement uses endDate, as the exclusive upper bound of FOR
            // VALUES. PostgreSQL range bounds are inclusive-exclusive, so consecutive days do not
            // overlap.
            DateTime endDate = startDate.AddDays(1);

            // PostgreSQL: Create a new table for this day
            if (_provider.ProviderType == DataProviderType.PostgreSql)
            {
                string createTableSql = GetPostgreSqlCreatePartitionSql(tableInfo, partitionName, startDate, endDate);
                ExecuteSql(createTableSql);
            }
            else
            {
                // SQL Server: Split the partition range to add a new boundary
                SetNextUsedFilegroup(tableInfo);
                // SetNextUsedFilegroup has to run first, because SQL Server refuses SPLIT RANGE on
                // a function whose scheme has no NEXT USED filegroup. The two statements commit
                // separately, so a failed split keeps the NEXT USED setting.
                string splitSql = GetSqlServerCreatePartitionSql(tableInfo, partitionName, startDate, endDate);
                ExecuteSql(splitSql);
            }
        }

        /// <summary>
        /// Drops partitions older than the specified cutoff date.
        /// </summary>
        public int DropExpiredPartitions(TableInfo tableInfo, DateTime cutoffDate, Action<string>? onEvent = null)
        {
            // onEvent is an optional progress callback; every message goes through ?.Invoke, so
            // null just silences them. Returns the number of partitions dropped, or 0 without
            // opening a transaction when none qualify.
            onEvent?.Invoke($"Getting partitions older than {cutoffDate:yyyy-MM-dd} for table {tableInfo.Name}");
        
            // The PostgreSQL path lists tables dated strictly before the cutoff day. The SQL
            // Server path lists boundaries at or before cutoffDate including its time, so the two
            // providers treat the cutoff day differently.
            List<(string PartitionIdentifier, DateTime BoundaryDate)> partitionsToDrop = GetPartitionsOlderThan(tableInfo, cutoffDate);
        
            onEvent?.Invoke($"Found {partitionsToDrop.Count} partitions to drop for table {tableInfo.Name}");
        
            if (partitionsToDrop.Count == 0)
            {
                return 0;
            }

            // Batch drop all partitions in a single transaction
            return DropPartitionsBatch(tableInfo, partitionsToDrop, cutoffDate, onEvent);
        }

        /// <summary>
        /// Drops multiple partitions in a single transaction for better performance.
        /// </summary>
        private int DropPartitionsBatch(TableInfo tableInfo, List<(string PartitionIdentifier, DateTime BoundaryDate)> partitionsToDrop, DateTime cutoffDate, Action<string>? onEvent = null)
        {
            // All drops share one connection and one transaction. A failure on any partition is
            // reported, rethrown and rolled back with the rest, so droppedCount is returned only
            // after everything has committed.
            int droppedCount = 0;
            DateTime batchStartTime = DateTime.UtcNow;
        
            onEvent?.Invoke($"Starting batch drop of {partitionsToDrop.Count} partitions for table {tableInfo.Name}");
        
            using (IDbConnection conn = _dbInfo.CreateAndOpenConnection())
            {
                onEvent?.Invoke($"Connection opened for table {tableInfo.Name}");
                using (IDbTransaction trans = conn.BeginTransaction())
                {
                    onEvent?.Invoke($"Transaction started for table {tableInfo.Name}");
                    try
                    {
                        int currentPartition = 0;
                        foreach ((string partitionIdentifier, DateTime boundaryDate) in partitionsToDrop)
                        {
                            currentPartition++;
                            DateTime partitionStartTime = DateTime.UtcNow;
                        
                            try
                            {
                                onEvent?.Invoke($"Dropping partition {currentPartition}/{partitionsToDrop.Count} ({boundaryDate:yyyy-MM-dd}) for table {tableInfo.Name}");
                            
                                // PostgreSQL drops by table name. SQL Server rebuilds its
                                // statement from the boundary and needs cutoffDate to decide
                                // whether the partition to the right may be truncated.
                                string sql = _provider.ProviderType == DataProviderType.PostgreSql
                                    ? GetPostgreSqlDropPartitionSql(tableInfo, partitionIdentifier)
                                    : GetSqlServerDropPartitionSql(tableInfo, boundaryDate, cutoffDate);
                            
                                using (IDbCommand cmd = _provider.CreateCommand(sql, conn))
                                {
                                    // Enlisting is needed because SqlClient rejects a command on a
                                    // connection that has an open local transaction unless the
                                    // command carries it. It also puts this drop under the batch
                                    // rollback.
                                    cmd.Transaction = trans;
                                    cmd.CommandTimeout = _dbInfo.CommandTimeOut;
                                
                                    DateTime sqlStartTime = DateTime.UtcNow;
                                    _provider.ExecuteNonQuery(cmd);
                                    double sqlDuration = (DateTime.UtcNow - sqlStartTime).TotalMilliseconds;
                                    droppedCount++;
                                
                                    double totalDuration = (DateTime.UtcNow - partitionStartTime).TotalMilliseconds;
                                    onEvent?.Invoke($"Partition {currentPartition} dropped in {totalDuration:F2}ms (SQL execution: {sqlDuration:F2}ms)");
                                }
                            }
                            catch (Exception ex)
                            {
                                double failureDuration = (DateTime.UtcNow - partitionStartTime).TotalMilliseconds;
                                onEvent?.Invoke($"Failed to drop partition {currentPartition} ({boundaryDate:yyyy-MM-dd}) after {failureDuration:F2}ms: {ex.Message}");
                                throw;
                            }
                        }
                    
                        DateTime commitStartTime = DateTime.UtcNow;
                        trans.Commit();
                        double commitDuration = (DateTime.UtcNow - commitStartTime).TotalMilliseconds;
                        onEvent?.Invoke($"Transaction committed for table {tableInfo.Name} in {commitDuration:F2}ms");
                    }
                    catch
                    {
                        // Rollback covers every statement already run in this batch, so earlier
                        // "dropped" progress messages no longer match the database.
                        trans.Rollback();
                        double batchDuration = (DateTime.UtcNow - batchStartTime).TotalMilliseconds;
                        onEvent?.Invoke($"Transaction rolled back for table {tableInfo.Name} after {batchDuration:F2}ms");
                        throw;
                    }
                
                    // Reached only after a commit, because the catch rethrows.
                    double totalBatchDuration = (DateTime.UtcNow - batchStartTime).TotalMilliseconds;
                    onEvent?.Invoke($"Completed batch drop for table {tableInfo.Name}: {droppedCount} partitions dropped in {totalBatchDuration:F2}ms");
                }
            }

            return droppedCount;
        }

        /// <summary>
        /// Drops a specific partition.
        /// Supports both SQL Server (boundary value removal) and PostgreSQL (table dropping).
        /// </summary>
        private void DropPartition(TableInfo tableInfo, string identifier, DateTime boundaryDate, DateTime cutoffDate)
        {
            // Same choice per provider as the batch loop, but this drop runs alone in its own
            // connection and transaction through ExecuteSql.
            string sql = _provider.ProviderType == DataProviderType.PostgreSql
                ? GetPostgreSqlDropPartitionSql(tableInfo, identifier)
                : GetSqlServerDropPartitionSql(tableInfo, boundaryDate, cutoffDate);

            ExecuteSql(sql);
        }

        /// <summary>
        /// Gets all partitions older than the specified cutoff date.
        /// Returns partition identifier/date and their boundary dates.
        /// For PostgreSQL, partition identifiers are table names.
        /// For SQL Server, partition identifiers are boundary dates.
        /// </summary>
        private List<(string PartitionIdentifier, DateTime BoundaryDate)> GetPartitionsOlderThan(TableInfo tableInfo, DateTime cutoffDate)
        {
            var partitions = new List<(string, DateTime)>();

            // PostgreSQL: Query pg_tables for partition tables
            if (_provider.ProviderType == DataProviderType.PostgreSql)
            {
                string schema = string.IsNullOrWhiteSpace(tableInfo.Schema) ? "public" : tableInfo.Schema;
                // The names are compared as text against Name_cutoff, so a table for the cutoff
                // day itself is kept. The time of cutoffDate plays no part on this path.
                string pgSql = $@"
                SELECT tablename 
                FROM pg_tables 
                WHERE schemaname = '{EscapeLiteral(schema)}' 
                AND tablename LIKE '{EscapeLiteral(tableInfo.Name)}_%'
                AND tablename < '{EscapeLiteral(tableInfo.Name)}_{cutoffDate:yyyyMMdd}'";

                using (IDbConnection conn = _dbInfo.CreateAndOpenConnection())
                using (IDbCommand cmd = _provider.CreateCommand(pgSql, conn))
                using (IDataReader reader = _provider.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        string partitionName = reader[0].ToString();
                        // Extract date from table name: "TableName_yyyyMMdd"
                        if (DateTime.TryParseExact(
                            partitionName.Substring(tableInfo.Name.Length + 1),
                            "yyyyMMdd",
                            null,
                            System.Globalization.DateTimeStyles.None,
                            out DateTime partitionDate))
                        {
                            // The table name serves as the identifier that DROP TABLE later
                            // receives.
                            partitions.Add((partitionName, partitionDate));
                        }
                    }
                }
                return partitions;
            }

            // SQL Server: Query partition function boundary values
            string partitionFunctionName = GetPartitionFunctionName(tableInfo);
            // Ascending order makes the batch merge the oldest boundary first.
            string sqlServerSql = $@"
                SELECT CAST(prv.value AS DATETIME) AS boundary_value
                FROM sys.partition_range_values prv
                INNER JOIN sys.partition_functions pf ON prv.function_id = pf.function_id
                WHERE pf.name = '{EscapeLiteral(partitionFunctionName)}'
                AND CAST(prv.value AS DATETIME) <= '{SqlDateTime(cutoffDate)}'
                ORDER BY CAST(prv.value AS DATETIME)";

            using (IDbConnection conn = _dbInfo.CreateAndOpenConnection())
            using (IDbCommand cmd = _provider.CreateCommand(sqlServerSql, conn))
            using (IDataReader reader = _provider.ExecuteReader(cmd))
            {
                while (reader.Read())
                {
                    // The exact value is kept rather than truncated to the day, because MERGE
                    // RANGE and $PARTITION must name an existing boundary. SqlDateTime renders it
                    // to whole seconds.
                    DateTime boundaryDate = Convert.ToDateTime(reader[0]);
                    // Use boundary date string as identifier for SQL Server
                    partitions.Add((SqlDateTime(boundaryDate), boundaryDate));
                }
            }

            return partitions;
        }

        /// <summary>
        /// Checks if a partition already exists for the specified date.
        /// </summary>
        private bool PartitionExists(TableInfo tableInfo, DateTime partitionDate)
        {
            // True when the child table exists (PostgreSQL) or when a boundary equals the date's
            // midnight (SQL Server). Each check opens its own connection.
            string partitionName = GetPartitionName(tableInfo, partitionDate);

            // PostgreSQL: Check if the partition table exists
            if (_provider.ProviderType == DataProviderType.PostgreSql)
            {
                string schema = string.IsNullOrWhiteSpace(tableInfo.Schema) ? "public" : tableInfo.Schema;
                string checkSql = $@"
                SELECT COUNT(*) 
                FROM pg_tables 
                WHERE schemaname = '{EscapeLiteral(schema)}' 
                AND tablename = '{EscapeLiteral(partitionName)}'";

                using (IDbConnection conn = _dbInfo.CreateAndOpenConnection())
                using (IDbCommand cmd = _provider.CreateCommand(checkSql, conn))
                {
                    return Convert.ToInt32(_provider.ExecuteScalar(cmd)) > 0;
                }
            }

            // SQL Server: Check partition function boundaries
            string sqlServerCheckSql = $@"
                SELECT COUNT(*) 
                FROM sys.partition_range_values prv
                INNER JOIN sys.partition_functions pf ON prv.function_id = pf.function_id
                WHERE pf.name = '{EscapeLiteral(GetPartitionFunctionName(tableInfo))}'
                AND CAST(prv.value AS DATETIME) = '{SqlDateTime(partitionDate.Date)}'";

            using (IDbConnection conn = _dbInfo.CreateAndOpenConnection())
            using (IDbCommand cmd = _provider.CreateCommand(sqlServerCheckSql, conn))
            {
                return Convert.ToInt32(_provider.ExecuteScalar(cmd)) > 0;
            }
        }

        /// <summary>
        /// Gets the partition name for a given date.
        /// Both SQL Server and PostgreSQL use yyyyMMdd format for partition naming.
        /// </summary>
        private static string GetPartitionName(TableInfo tableInfo, DateTime date)
        {
            // Produces the table name, an underscore and eight digits for the day. The parsing
            // code elsewhere skips Name plus one character, so this format and that parsing must
            // change together.
            return $"{tableInfo.Name}_{date:yyyyMMdd}";
        }

        /// <summary>
        /// Extracts the date from partition name.
        /// Both SQL Server and PostgreSQL use yyyyMMdd format.
        /// </summary>
        private static DateTime ExtractDateFromPartitionName(string partitionName)
        {
            // Reads only the segment after the last underscore, so a table name that contains
            // underscores still parses. A final segment that is not eight characters accepted by
            // int.TryParse throws ArgumentException. Eight digits that are not a real date, such
            // as month 13, make ParseExact throw FormatException.
            string[] parts = partitionName.Split('_');

            if (parts.Length >= 2 && parts[^1].Length == 8 &&
                int.TryParse(parts[^1], out _))
            {
                return DateTime.ParseExact(parts[^1], "yyyyMMdd", null);
            }

            throw new ArgumentException($"Invalid partition name format: {partitionName}");
        }

        /// <summary>
        /// Gets the partition function name for a table.
        /// </summary>
        private static string GetPartitionFunctionName(TableInfo tableInfo)
        {
            // Every SQL Server catalog query and ALTER here finds the function only by this pf_ +
            // Name + _CreateDtTm pattern, so the database function must carry exactly this name.
            return $"pf_{tableInfo.Name}_CreateDtTm";
        }

        /// <summary>
        /// Gets the partition scheme name for a table.
        /// </summary>
        private static string GetPartitionSchemeName(TableInfo tableInfo)
        {
            // The scheme is expected under the matching ps_ name.
            return $"ps_{tableInfo.Name}_CreateDtTm";
        }

        private static string SqlDateTime(DateTime value)
        {
            // Invariant culture and 24-hour HH keep the text independent of the machine's locale.
            // Seconds are the finest unit, so fractional seconds are dropped.
            return value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Escapes a value for use inside a single-quoted SQL string literal.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            // Doubling single quotes keeps the value inside its literal. Null is returned as null,
            // and interpolation renders that as nothing.
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Escapes a value for use inside a bracket-delimited SQL Server identifier.
        /// </summary>
        private static string EscapeBracketIdentifier(string value)
        {
            // Doubling ] keeps the value inside the [ ] delimiters that the callers add.
            return value?.Replace("]", "]]");
        }

        /// <summary>
        /// Escapes a value for use inside a double-quoted PostgreSQL identifier.
        /// </summary>
        private static string EscapeQuotedIdentifier(string value)
        {
            // Double quotes are doubled for PostgreSQL quoted identifiers. Quoted names are
            // case-sensitive, so the schema and table name are used exactly as given.
            return value?.Replace("\"", "\"\"");
        }

        /// <summary>
        /// Sets the next used filegroup for the partition scheme.
        /// </summary>
        private void SetNextUsedFilegroup(TableInfo tableInfo)
        {
            // Directs the next partition that SPLIT RANGE creates under this scheme to the PRIMARY
            // filegroup.
            string partitionSchemeName = GetPartitionSchemeName(tableInfo);
            string sql = @$"
            ALTER PARTITION SCHEME [{EscapeBracketIdentifier(partitionSchemeName)}]
            NEXT USED [PRIMARY]";

            ExecuteSql(sql);
        }

        /// <summary>
        /// Generates PostgreSQL SQL to create a partition table for a specific day.
        /// PostgreSQL partitions are regular tables that extend the parent partitioned table.
        /// </summary>
        private string GetPostgreSqlCreatePartitionSql(TableInfo tableInfo, string partitionName, DateTime startDate, DateTime endDate)
        {
            // The child table is attached to the parent named by the provider's BuildTableName and
            // covers [start, end). IF NOT EXISTS makes an existing day a no-op, which the creation
            // loop relies on for its last day.
            string schema = string.IsNullOrWhiteSpace(tableInfo.Schema) ? "public" : tableInfo.Schema;
            string parentTableName = _provider.BuildTableName(tableInfo);
        
            return $@"
            CREATE TABLE IF NOT EXISTS ""{EscapeQuotedIdentifier(schema)}"".""{EscapeQuotedIdentifier(partitionName)}"" 
            PARTITION OF {parentTableName} 
            FOR VALUES FROM ('{SqlDateTime(startDate)}') TO ('{SqlDateTime(endDate)}')";
        }

        /// <summary>
        /// Generates SQL Server SQL to create a partition boundary.
        /// SQL Server uses range-based partitioning on datetime 'CreateDtTm' columns;
        /// the boundary is added by splitting the range of the partition function.
        /// </summary>
        private string GetSqlServerCreatePartitionSql(TableInfo tableInfo, string partitionName, DateTime startDate, DateTime endDate)
        {
            // SPLIT RANGE adds startDate as a new boundary and splits the partition that holds
            // that value. SQL Server rejects a boundary that already exists, which is why the
            // creation loop creates only the days missing from its lookup.
            string partitionFunctionName = GetPartitionFunctionName(tableInfo);
            
            return $@"
            ALTER PARTITION FUNCTION [{EscapeBracketIdentifier(partitionFunctionName)}]()
            SPLIT RANGE ('{SqlDateTime(startDate)}')";
        }

        /// <summary>
        /// Gets PostgreSQL SQL to drop a partition table.
        /// </summary>
        private string GetPostgreSqlDropPartitionSql(TableInfo tableInfo, string partitionName)
        {
            // IF EXISTS makes a repeated drop a no-op instead of an error.
            string schema = string.IsNullOrWhiteSpace(tableInfo.Schema) ? "public" : tableInfo.Schema;
            return $"DROP TABLE IF EXISTS \"{EscapeQuotedIdentifier(schema)}\".\"{EscapeQuotedIdentifier(partitionName)}\"";
        }

        /// <summary>
        /// Gets SQL Server SQL to drop/truncate a partition.
        /// Since SQL Server uses datetime-based range partitioning, we truncate the partitions and merge the boundary.
        /// </summary>
        private string GetSqlServerDropPartitionSql(TableInfo tableInfo, DateTime boundaryDate, DateTime cutoffDate)
        {
            // The null-conditional access sends a null tableInfo here as ArgumentException rather
            // than NullReferenceException.
            if (string.IsNullOrWhiteSpace(tableInfo?.Name))
            {
                throw new ArgumentException("TableInfo.Name cannot be null or empty", nameof(tableInfo));
            }

            string partitionFunctionName = GetPartitionFunctionName(tableInfo);
            // Falls back to dbo, unlike the public fallback on the PostgreSQL paths.
            string schema = string.IsNullOrWhiteSpace(tableInfo.Schema) ? "dbo" : tableInfo.Schema;
            string fullyQualifiedTableName = $"[{EscapeBracketIdentifier(schema)}].[{EscapeBracketIdentifier(tableInfo.Name)}]";
            
            string boundaryDateStr = SqlDateTime(boundaryDate);
            // The bracketed name also goes inside quoted strings for OBJECT_ID and the dynamic
            // TRUNCATE, so its single quotes are doubled for that context.
            string escapedTableName = fullyQualifiedTableName.Replace("'", "''");
        
            // $PARTITION returns the number of the partition that holds the boundary, and the
            // right-hand partition is the next number. The right side is truncated only when no
            // later boundary exists or the next one is also expired, because MERGE joins the two
            // partitions. Without matching sys.partitions rows, SUM is NULL and the IF counts it
            // as false. $PARTITION is evaluated inside each statement, so after merging boundary
            // B1 the next statement for B2 sees the renumbered partitions.
            return $@"DECLARE @partitionNumberLeft INT;
SELECT @partitionNumberLeft = $PARTITION.[{EscapeBracketIdentifier(partitionFunctionName)}]('{boundaryDateStr}');
DECLARE @partitionNumberRight INT = @partitionNumberLeft + 1;

-- Get the next boundary date to determine if we should truncate the right partition
DECLARE @nextBoundaryDate DATETIME;
SELECT TOP 1 @nextBoundaryDate = CAST(prv.value AS DATETIME)
FROM sys.partition_range_values prv
INNER JOIN sys.partition_functions pf ON prv.function_id = pf.function_id
WHERE pf.name = '{EscapeLiteral(partitionFunctionName)}'
AND CAST(prv.value AS DATETIME) > '{boundaryDateStr}'
ORDER BY CAST(prv.value AS DATETIME);

-- Check if right partition should be truncated (only if next boundary is also being dropped)
DECLARE @shouldTruncateRight BIT = 0;
IF @nextBoundaryDate IS NULL OR @nextBoundaryDate <= '{SqlDateTime(cutoffDate)}'
BEGIN
    SET @shouldTruncateRight = 1;
END

-- Check partition row counts
DECLARE @rowCountRight BIGINT;
SELECT @rowCountRight = SUM(rows) FROM sys.partitions WHERE object_id = OBJECT_ID('{escapedTableName}') AND partition_number = @partitionNumberRight;

DECLARE @rowCountLeft BIGINT;
SELECT @rowCountLeft = SUM(rows) FROM sys.partitions WHERE object_id = OBJECT_ID('{escapedTableName}') AND partition_number = @partitionNumberLeft;

-- Truncate left partition if it has data (contains values <= boundary date)
IF @rowCountLeft > 0
BEGIN
    DECLARE @sqlLeft NVARCHAR(MAX) = N'TRUNCATE TABLE {escapedTableName} WITH (PARTITIONS(' + CAST(@partitionNumberLeft AS VARCHAR) + '))';
    EXEC sp_executesql @sqlLeft;
END

-- Truncate right partition only if next boundary is also being dropped
IF @shouldTruncateRight = 1 AND @rowCountRight > 0
BEGIN
    DECLARE @sqlRight NVARCHAR(MAX) = N'TRUNCATE TABLE {escapedTableName} WITH (PARTITIONS(' + CAST(@partitionNumberRight AS VARCHAR) + '))';
    EXEC sp_executesql @sqlRight;
END

-- Merge the partition boundary (whether partitions were empty or not)
ALTER PARTITION FUNCTION [{EscapeBracketIdentifier(partitionFunctionName)}]()
MERGE RANGE ('{boundaryDateStr}');";
        }

        /// <summary>
        /// Executes SQL statement.
        /// </summary>
        private void ExecuteSql(string sql)
        {
            // Each call opens its own connection and transaction, commits the single statement,
            // and on failure rolls back and rethrows. Callers that chain statements, such as the
            // NEXT USED setting followed by the split, therefore get separate commits.
            using (IDbConnection conn = _dbInfo.CreateAndOpenConnection())
            using (IDbTransaction trans = conn.BeginTransaction())
            {
                try
                {
                    using (IDbCommand cmd = _provider.CreateCommand(sql, conn))
                    {
                        cmd.Transaction = trans;
                        cmd.CommandTimeout = _dbInfo.CommandTimeOut;
                        _provider.ExecuteNonQuery(cmd);
                        trans.Commit();
                    }
                }
                catch
                {
                    trans.Rollback();
                    throw;
                }
            }
        }
    }
}
