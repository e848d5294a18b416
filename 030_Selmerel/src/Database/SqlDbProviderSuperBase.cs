/*
 * Adds SQL Server behavior on top of DbProviderBase. The constructor sets capability flags and
 * date functions, and the overrides return T-SQL fragments or whole scripts: TOP limits, NOLOCK
 * hints, IDENTITY_INSERT toggles, identity reseeding, primary key constraints, index
 * enable/disable, a batch-claiming query on PendingFileDrop and a purge template. Object names are
 * checked against a 128-character limit and a first-character rule. Geometry and geography columns
 * are read through the SQL Server spatial types, and all other values go to the base reader.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using Selmerel.Core;
using Index = Selmerel.Core.Index;
using Selmerel.Localization;
using Microsoft.Data.SqlClient;
using Microsoft.SqlServer.Types;

namespace Selmerel.Database
{
    [Serializable]
    public abstract class SqlDbProviderSuperBase : DbProviderBase
    {
        /// <summary>
        /// 128 is SQL Server's identifier limit; IsNameValid checks every name against
        /// MaxTableNameLength, so column names are held to the same bound.
        /// </summary>
        public override int MaxTableNameLength { get; } = 128;
        public override int MaxColumnNameLength { get; } = 128;

        protected SqlDbProviderSuperBase(IDbProviderDriver driver) : base(driver)
        {
            Name = "SQL Server";
            CanRead = true;
            CanWrite = true;
            SupportsBulkInsert = true;
            SupportsDatabaseList = true;
            SupportsSynchronization = true;
            SupportsForwardEngineering = true;
            SupportsReverseEngineering = true;
            SupportsUpsert = true;
            SupportsWinAuthentication = true;
            CurrentDateSql = "SELECT GETDATE()";
            CurrentDateFunction = "GETDATE()";
            CurrentUtcDateFunction = "GetUTCDate()";
            NeedsDatabaseForConnection = false;
            CommandTerminator = "GO";  //Used in the generation of the SQL Scripts
            SupportsCrossDatabaseJoins = true;
            SupportsMergeStatement = true;
            SupportsColumnStoreIndexes = true;
            SupportsSynchronization = true;
            PushdownInfo = new SqlServerPushdownInfo();
            BooleanIsInteger = true;
            SupportsProfiling = true;
        }

        public override bool SupportsHints
        {
            get { return true; }
        }

        public override bool SupportsEnableDisableIndexes
        {
            get { return true; }
        }

        public override int DefaultPort => ConnectInfoMethods.GetDefaultPort(DataProviderType.SqlServer);

        public override string TempTablePrefix
        {
            // The "##" prefix creates global temporary tables, which other sessions can see,
            // unlike the session-local "#".
            get { return "##"; }
        }

        public override bool SupportsSequenceObjects
        {
            get { return true; }
        }

        public override bool SupportsSystemGeneratedKeys => true;

        protected override List<string> DateTimeExprKeywords()
        {
            return
            [
                "GETDATE",
                "GETUTCDATE",
                "DATEPART",
                "DATEADD",
                "DATEDIFF",
                "CONVERT",
                "VARCHAR",
                "SYSDATETIME"
            ];
        }

        protected override IDatabaseTypePrcessor CreateDataTypeProcessor(IEnumerable<DbProviderDataType> types)
        {
            return new SqlServerDataTypeProcessor(types);
        }

        /// <summary>
        /// SQL Server places the row limit right after SELECT, so GetTopLimit emits it (a Limit of
        /// 50 gives "TOP 50") and LimitRecords adds nothing at the end of the statement.
        /// </summary>
        public override string GetTopLimit()
        {
            return $"TOP {Limit}";
        }

        public override string LimitRecords()
        {
            return string.Empty;
        }

        public override IDbIdProvider CreateIdProviderSequence(DatabaseInfo dbInfo, TableInfo sequenceInfo)
        {
            return new DbIdProviderSequenceSqlServer(dbInfo, sequenceInfo);
        }

        public override long? GetSystemGeneratedKey(IDbConnection connection, IDbTransaction transaction, string table = null, string column = null)
        {
            const string sqlObtainSystemGeneratedKeyStatement = "select @@identity";

            long identity;

            try
            {
                using (var cmd = CreateCommand(sqlObtainSystemGeneratedKeyStatement, connection, transaction))
                {
                    var rawValue = cmd.ExecuteScalar();

                    // @@identity is NULL when the session has inserted no identity value; this
                    // returns null instead of throwing.
                    if (rawValue == null || rawValue == DBNull.Value)
                    {
                        return null;
                    }

                    identity = Convert.ToInt64(rawValue);
                }
            }

            catch (DbException ex)
            {
                // The driver's message is appended to the localized text, and the original
                // exception is kept as the inner exception.
                throw new DbProviderException(Localizable.Messages.ErrorWhileObtainingSystemDefinedKey.Text + ex.Message, ex);
            }

            catch (FormatException ex)
            {
                throw new DbProviderException(Localizable.Messages.ErrorWhileConvertingKeyToInt64.Text, ex);
            }

            return identity;
        }

        protected override void VerifyObjectName(VerificationContext context, string name, string objectType)
        {
            if (!IsNameValid(name))
            {
                string message =
                    $"{objectType} name <{name}> is invalid. SQL Server name must be less than 128 characters and must begin with a digit, letter, '$', '_','@', or '#'";

                context.Messages.Add(new VerificationError(message, objectType));
            }
        }

        public override void VerifyDatabaseInfo(DatabaseInfo info, bool checkForDatabase)
        {
            // Base checks run first; the server is always required, and the database only when
            // checkForDatabase is true.
            base.VerifyDatabaseInfo(info, checkForDatabase);

            if (string.IsNullOrWhiteSpace(info.Server))
            {
                throw new DbProviderException(Localizable.Messages.ServerNameCannotBeNull.Text);
            }

            if (checkForDatabase && string.IsNullOrEmpty(info.Database))
            {
                throw new DbProviderException(Localizable.Messages.DatabaseNameMustBeProvided.Text);
            }
        }

        /// <summary>
        /// Only length and first character are checked: null or empty fails, more than 128
        /// characters fails, and "#tmp", "_x" or "9a" pass while " x" fails.
        /// </summary>
        protected override bool IsNameValid(string name)
        {
            string prefixChars = "_$#@";

            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            if (name.Length > MaxTableNameLength)
            {
                return false;
            }

            return char.IsLetter(name[0]) || char.IsDigit(name[0]) || prefixChars.IndexOf(name[0]) >= 0;
        }

        protected override string GetChangeIndexStateScript(Index index, TableInfo tableInfo, bool isEnabled)
        {
            // No script is made for clustered indexes, because disabling one makes the table's
            // data unreachable until it is rebuilt; callers must handle null.
            if (index.IsClustered)
            {
                return null;
            }

            // ALTER INDEX has no ENABLE option, so a disabled index is brought back by rebuilding
            // it.
            string state = isEnabled ? "REBUILD" : "DISABLE";
            return $"ALTER INDEX {BuildTableName(index.Name)} ON {BuildTableName(tableInfo)} {state}";
        }

        public override string BuildTableNameWithNoLock(string tableName)
        {
            // NOLOCK lets the read see uncommitted rows. The trailing space lets callers append
            // the next clause directly.
            return BuildTableName(tableName) + " WITH(NOLOCK) ";
        }

        public override string BuildTableNameWithNoLock(string schema, string tableName)
        {
            return BuildTableName(schema, tableName) + " WITH(NOLOCK) ";
        }

        public override string BuildTableNameWithNoLock(TableInfo info)
        {
            return BuildTableName(info) + " WITH(NOLOCK) ";
        }

        /// <summary>
        /// While IDENTITY_INSERT is ON, explicit values may be inserted into the identity column.
        /// Only one table per session can have it ON, so this is paired with
        /// GetEnableIdentityGenerationScript.
        /// </summary>
        public override string GetDisableIdentityGenerationScript(TableInfo tableInfo)
        {
            return "SET IDENTITY_INSERT " + BuildTableName(tableInfo) + " ON\n";
        }

        public override string GetUtcNowMinusIntervalScript(int seconds)
        {
            // A value of 300 gives "DATEADD(second, -300, GetUTCDate())", five minutes before the
            // current UTC time.
            return $"DATEADD(second, -{seconds}, GetUTCDate())";
        }

        public override string BuildGetNextReadyToStartQuery(int batchSize = 1, string schema = null)
        {
            if (string.IsNullOrWhiteSpace(schema))
            {
                schema = GetDefaultSchema(null);
            }

            // Doubling "]" escapes it inside the bracket-quoted schema name, so "a]b" becomes
            // [a]]b].
            schema = schema?.Replace("]", "]]");

            return $@"SET TRANSACTION ISOLATION LEVEL READ COMMITTED
DECLARE @PFIds TABLE (Id INTEGER)

DECLARE @Result TABLE (Id INTEGER, JobID INTEGER, DroppedFilePath VARCHAR(512), 
RenamedFilePath VARCHAR(512), ScheduledTaskId INTEGER, CreateDtTm DATETIME, CreatedBy VARCHAR(512),
Status VARCHAR(50), LastMonitored DATETIME, LastMonitoringServer VARCHAR(128),
IsFileMissing BIT, ErrorInfo NTEXT, SubmissionId INTEGER, UniqueKey VARCHAR(512))



BEGIN TRANSACTION

INSERT INTO @PFIds (Id)
SELECT TOP({batchSize}) Id
FROM [{schema}].[PendingFileDrop] WITH (ROWLOCK, READPAST)
WHERE Status = 'DropCompleted'
ORDER BY Id

IF EXISTS (SELECT 1 FROM @PFIds)
BEGIN
UPDATE [{schema}].[PendingFileDrop]
	SET [Status] = 'JobQueued'
	OUTPUT [INSERTED].[Id], [INSERTED].[JobId], [INSERTED].[DroppedFilePath],
	[INSERTED].[RenamedFilePath], [INSERTED].[ScheduledTaskId], [INSERTED].[CreateDtTm],[INSERTED].[CreatedBy],
	[INSERTED].[Status], [INSERTED].[LastMonitored], [INSERTED].[LastMonitoringServer],
	[INSERTED].[IsFileMissing], [INSERTED].[ErrorInfo], [INSERTED].[SubmissionId], [INSERTED].[UniqueKey]
	INTO @Result
	WHERE Id IN (SELECT Id FROM @PFIds)
    AND Status = 'DropCompleted'
END

COMMIT TRANSACTION

SELECT * FROM @Result";
        }

        public override string GetPurgeQuery()
        {
            return @"DECLARE @Count AS INTEGER
DECLARE @TotalCount AS INTEGER = 0
DECLARE @LoopVar AS INTEGER = 1
DECLARE @TracePurged AS INTEGER = 1
DECLARE @TraceLoopCount AS INTEGER = 0
WHILE (@loopVar <= 1)
BEGIN
	SELECT @Count = 0
	{0}
	SELECT @Count = @Count + @@ROWCOUNT
	{1}
	SELECT @Count = @Count + @@ROWCOUNT

	WHILE @TracePurged > 0 AND @TraceLoopCount <= 5
	BEGIN
	SELECT @TraceLoopCount = @TraceLoopCount + 1	
    	{2}
		SELECT @TracePurged = @@ROWCOUNT	
		SELECT @Count = @Count + @TracePurged
	END

	if @Count = 0 OR @LoopVar >= 5
		BREAK;
	SELECT @LoopVar = @LoopVar + 1
	SELECT @TotalCount = @TotalCount + @Count;
END

SELECT @TotalCount, @LoopVar
";
        }
        public override string GetEnableIdentityGenerationScript(TableInfo tableInfo)
        {
            return "SET IDENTITY_INSERT " + BuildTableName(tableInfo) + " OFF\n";
        }

        public override string GetCurrentIdentityValueScript(TableInfo tableInfo)
        {
            // IDENT_CURRENT takes the name as a string literal, so single quotes are doubled:
            // O'Brien becomes 'O''Brien'.
            return "SELECT IDENT_CURRENT('" + BuildTableName(tableInfo)?.Replace("'", "''") + "')";
        }

        public override string GetChangeCurrentIdentityValueScript(TableInfo tableInfo, long value)
        {
            // RESEED sets the table's current identity value to value; the name is quoted the same
            // way as in GetCurrentIdentityValueScript.
            return $"DBCC CHECKIDENT ('{BuildTableName(tableInfo)?.Replace("'", "''")}', RESEED, {value})";
        }

        public override string GetCreatePrimaryKeyScript(Table table)
        {
            // A table without primary key columns gets an empty script, not an ALTER TABLE.
            if (table.PrimaryKeyCount == 0)
            {
                return string.Empty;
            }
            string result = string.Empty;

            var primaryKeyIndex = table.Indexes.FirstOrDefault(o => o.IsPrimaryKeyConstraint);
            // Uses the primary key index's name when it has one; otherwise the name is built from
            // FullName with dots turned into underscores, so dbo.Orders becomes PK_dbo_Orders.
            string constraintName = primaryKeyIndex != null && !string.IsNullOrEmpty(primaryKeyIndex.Name) ? primaryKeyIndex.Name : "PK_" + table.FullName.Replace('.', '_');
            // The key is CLUSTERED only when a primary key index exists and is marked clustered;
            // without such an index it is NONCLUSTERED.
            string clustered = primaryKeyIndex != null && primaryKeyIndex.IsClustered ? "CLUSTERED" : "NONCLUSTERED";
            result += GetAlterTablePrimaryKeyScritpt(table, constraintName, clustered) + " ( \n";



            for (int i = 0; i < table.PrimaryKeyColumns.Length; i++)
            {
                if (i != 0)
                {
                    result += ",\n";
                }

                result += BuildColumnName(table.PrimaryKeyColumns[i].Name);

                if (primaryKeyIndex != null)
                {
                    // DESC is added when the matching column of the primary key index is
                    // descending. Columns with no match, or tables with no primary key index, stay
                    // ascending.
                    if (primaryKeyIndex.Columns.FirstOrDefault(s => s.Name == table.PrimaryKeyColumns[i].Name)?.IsDescending ?? false)
                    {
                        result += " DESC";
                    }
                }
            }

            result += "\n)\n";

            return result;

        }

        /// <summary>
        /// Virtual, so a derived provider can emit a different ALTER TABLE header. WITH NOCHECK is
        /// part of the header this returns.
        /// </summary>
        protected virtual string GetAlterTablePrimaryKeyScritpt(Table table, string constriantName, string clustered)
        {
            return $"ALTER TABLE {BuildTableName(table.Schema, table.Name)} WITH NOCHECK ADD CONSTRAINT [{constriantName}] PRIMARY KEY {clustered}";
        }

        /// <summary>
        /// Adds Database to the base class's parameterable connection properties.
        /// </summary>
        public override ConnectInfoPropertyTypes[] ParameterableProperties =>
          [.. base.ParameterableProperties, ConnectInfoPropertyTypes.Database];

        public override ISqlCodeGenerator CreateSqlCodeGenerator(SqlBase sql, DatabaseInfo dbInfo = null)
        {
            return new SqlCodeGeneratorSqlServer(sql, this, dbInfo);
        }

        public override string GetDateTimeString(DateTime dateTime, DatabaseInfo dbInfo = null)
        {
            // DateTime.MinValue is treated as no value and becomes SQL null. Any other value
            // becomes a quoted 'yyyy-MM-ddTHH:mm:ss.fff' literal, and the invariant culture keeps
            // the separators fixed whatever the thread's culture.
            return dateTime != DateTime.MinValue ? $"'{dateTime.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture)}'" : "null";
        }

        /// <summary>
        /// Spatial columns need the SqlDataReader cast, so a reader of another type throws
        /// InvalidCastException for them; every other data type goes to the base reader.
        /// </summary>
        public override object GetValueFromReader(IDataReader reader, int index, DataType dataType)
         => dataType switch
         {
             DataType.Geometry or DataType.Geography => ReadGeoValue((SqlDataReader)reader, index, dataType),
             _ => base.GetValueFromReader(reader, index, dataType)
         };

        /// <summary>
        /// Deserializes the raw column bytes into SqlGeography or SqlGeometry and returns its
        /// well-known text form.
        /// </summary>
        private string ReadGeoValue(SqlDataReader reader, int index, DataType dataType)
            => dataType == DataType.Geography
                ? SqlGeography.Deserialize(reader.GetSqlBytes(index)).ToString()
                : SqlGeometry.Deserialize(reader.GetSqlBytes(index)).ToString();
    }
}
