/*
 * Reads trace rows from the JobTrace table into TraceItem objects, and leaves the
 * database-specific query to subclasses that Create picks from the connection's provider type.
 * Each of the three read methods builds SQL and hands it to RunQuery. GetItemsForParent takes
 * finished SQL text from the subclass's BuildQuery. The shallow and trace-session reads instead
 * build a shared SqlQuery model and render it with DbInfo.GenerateSql. Shared helpers turn the
 * filter's id range and search text into WHERE expressions, and the select list from
 * BuildResultSelectAndFrom must keep the column order that CreateTraceItem reads by ordinal.
 */
using System.Data;
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

public abstract class TraceReaderDb
{
    /// <summary>
    /// Alias for derived tables in subclass queries, such as the trace row set inside the
    /// PostgreSQL Ids query.
    /// </summary>
    protected const string STR_Trace = "Trace";

    /// <summary>
    /// Connection settings and provider for every query; subclasses also use it to render their
    /// SQL.
    /// </summary>
    protected Core.DatabaseInfo DbInfo;

    protected TraceReaderDb(Core.DatabaseInfo dbInfo)
    {
        DbInfo = dbInfo;
    }

    /// <summary>
    /// The string from BuildQuery goes to RunQuery without DbInfo.GenerateSql, so an override must
    /// return complete SQL for the provider.
    /// </summary>
    public virtual IEnumerable<Core.TraceItem> GetItemsForParent(long parentId, Core.TraceItemFilter filter)
    {
        var sql = BuildQuery(parentId, filter);
        return RunQuery(filter, sql);
    }

    protected abstract string BuildQuery(long parentId, Core.TraceItemFilter filter);

    /// <summary>
    /// Filters on filter.JobId plus the filter's id range and search text, and does not walk child
    /// jobs.
    /// </summary>
    public IEnumerable<Core.TraceItem> GetItemsForProcessShallow(long id, Core.TraceItemFilter filter)
    {
        var sql = DbInfo.GenerateSql(BuildShallowQuery(filter));
        return RunQuery(filter, sql);
    }

    /// <summary>
    /// Filters on filter.TraceSessionId, and also on a minimum severity when one is set.
    /// </summary>
    public IEnumerable<Core.TraceItem> GetItemsForTraceSession(Core.TraceItemFilter filter)
    {
        var sql = DbInfo.GenerateSql(BuildQueryForTraceSession(filter));
        return RunQuery(filter, sql);
    }

    /// <summary>
    /// As an iterator method it opens no connection until the caller starts enumerating. The
    /// connection, command and reader are disposed when enumeration ends or when the enumerator is
    /// disposed early.
    /// </summary>
    private IEnumerable<Core.TraceItem> RunQuery(Core.TraceItemFilter filter, string sql)
    {
        using var connection = DbInfo.CreateAndOpenConnection();
        using var cmd = DbInfo.GetProvider().CreateCommand(sql, connection);
        cmd.CommandTimeout = DbInfo.CommandTimeOut;
        using var reader = DbInfo.GetProvider().ExecuteReader(cmd);
        // Stops at the end of the reader or once count exceeds MaxItems + 1, whichever comes
        // first; each row is mapped by position through CreateTraceItem.
        for (var count = 0; reader.Read() && count <= filter.MaxItems + 1; ++count)
        {
            yield return CreateTraceItem(reader);
        }
    }

    /// <summary>
    /// Starts from the id-range clause, and when SearchText has non-whitespace characters it ANDs
    /// on one OR group of substring matches. For example, "42" adds Message LIKE '%42%' OR
    /// ServerName LIKE '%42%' OR RequestId LIKE '%42%' OR Id equal to 42. Only the id range uses
    /// the alias; the search columns are unqualified.
    /// </summary>
    protected static Core.SqlWhere BuildWhere(Core.TraceItemFilter filter, string alias)
    {
        var where = BuildIdWhere(filter, alias);

        if (string.IsNullOrWhiteSpace(filter.SearchText)) return where;

        var sqlSearchString = $"%{filter.SearchText}%";

        Core.SqlExpression expression = new Core.SqlBinaryOperator(
            Core.SqlBinaryOperator.Create("Message", sqlSearchString, Core.SqlBinaryOperatorType.Like),
            Core.SqlBinaryOperator.Create("ServerName", sqlSearchString, Core.SqlBinaryOperatorType.Like),
            Core.SqlBinaryOperatorType.Or);

        expression = new Core.SqlBinaryOperator(
            expression,
            Core.SqlBinaryOperator.Create("RequestId", sqlSearchString, Core.SqlBinaryOperatorType.Like),
            Core.SqlBinaryOperatorType.Or);

        // The Id comparison is added only when the whole text parses as a long, so "4a" is matched
        // only as a substring.
        if (long.TryParse(filter.SearchText, out _))
        {
            expression = new Core.SqlBinaryOperator(
                expression,
                Core.SqlBinaryOperator.Create("Id", filter.SearchText, Core.SqlBinaryOperatorType.Equal),
                Core.SqlBinaryOperatorType.Or);
        }

        where.AddExpression(expression, Core.SqlBinaryOperatorType.And);

        return where;
    }


    /// <summary>
    /// Both bounds are exclusive, and each applies only when positive, so 0 means unbounded. With
    /// MinTraceId 100 and MaxTraceId 200 the clause becomes Id &gt; 100 AND Id &lt; 200 on the
    /// given alias. With neither bound set the SqlWhere holds no expression.
    /// </summary>
    protected static Core.SqlWhere BuildIdWhere(Core.TraceItemFilter filter, string alias)
    {
        var where = new Core.SqlWhere();

        if (filter.MinTraceId > 0)
        {
            where.AddExpression(
                new Core.SqlBinaryOperator()
                {
                    Left = new Core.SqlColumn()
                    {
                        Name = "Id", TableAlias = alias
                    },
                    Right = new Core.SqlConstant()
                    {
                        DataType = Core.DataType.Integer, Value = filter.MinTraceId
                    },
                    Operator = Core.SqlBinaryOperatorType.GreaterThan
                }, Core.SqlBinaryOperatorType.And);
        }

        if (filter.MaxTraceId > 0)
        {
            where.AddExpression(
                new Core.SqlBinaryOperator()
                {
                    Left = new Core.SqlColumn()
                    {
                        Name = "Id", TableAlias = alias
                    },
                    Right = new Core.SqlConstant()
                    {
                        DataType = Core.DataType.Integer, Value = filter.MaxTraceId
                    },
                    Operator = Core.SqlBinaryOperatorType.LessThan
                }, Core.SqlBinaryOperatorType.And);
        }

        return where;
    }

    /// <summary>
    /// This column order sets the ordinals 0 to 18 that CreateTraceItem reads, so inserting or
    /// moving a column shifts every later field. JobId and Id are qualified with JobTrace because
    /// queries join tables with same-named columns, such as the PostgreSQL join on Ids.Id.
    /// </summary>
    protected static Core.SqlQuery BuildResultSelectAndFrom()
    {
        const string STR_SubProcessId = "SubProcessId";

        var query = new Core.SqlQuery("JobTrace");

        query.From.AddHints("NOLOCK");
        query.Select.AddColumns("ActionName", "Message", "CreateDtTm", "Severity", "Level", "ParentJobId");

        query.Select.AddColumn("JobId", "JobTrace");

        query.Select.AddColumns("Document", "TraceEvent", "SqlStatement", "AdditionalInfoType",
            "RecordText", "ServerName", "ErrorInfo", STR_SubProcessId, "RestRequestBody",  "RequestId");

        query.Select.AddColumn("Id", "JobTrace");
        query.Select.AddColumn("TraceSessionId");

        return query;
    }

    /// <summary>
    /// Rows are ordered by JobTrace.Id, and the direction flag is set for every orientation except
    /// Begin.
    /// </summary>
    protected static Core.SqlQuery BuildShallowQuery(Core.TraceItemFilter filter)
    {
        var query = BuildResultSelectAndFrom();

        query.Where = BuildWhere(filter, "JobTrace");

        query.Where.AddBinaryExpression(
            "JobId", filter.JobId, Core.SqlBinaryOperatorType.Equal);

        query.OrderBy.AddColumn("Id", "JobTrace", filter.Orientation != Core.FilterOrientation.Begin);

        return query;
    }

    protected static Core.SqlQuery BuildQueryForTraceSession(Core.TraceItemFilter filter)
    {
        var query = BuildResultSelectAndFrom();

        query.Where = BuildWhere(filter, "JobTrace");

        if (filter.Severity != Core.TraceSeverity.Undefined)
        {
            // TraceSeverity is compared as an integer, so only items at or above the chosen
            // severity are returned.
            query.Where.AddBinaryExpression(new Core.SqlColumn("Severity"), (int)filter.Severity,
                Core.SqlBinaryOperatorType.GreaterThanEqual);
        }

        query.Where.AddBinaryExpression(
            "TraceSessionId", filter.TraceSessionId, Core.SqlBinaryOperatorType.Equal);

        query.OrderBy.AddColumn("Id", "JobTrace", filter.Orientation != Core.FilterOrientation.Begin);

        return query;
    }

    /// <summary>
    /// Maps one row by position, so the reader's columns must follow BuildResultSelectAndFrom.
    /// </summary>
    protected static Core.TraceItem CreateTraceItem(IDataReader reader)
    {
        // Empty TraceEvent or AdditionalInfoType text gives the enum default; otherwise Enum.Parse
        // throws on an unknown name, matching TraceEvent case-insensitively and AdditionalInfoType
        // case-sensitively. ErrorInfo is deserialized from XML, and an empty RequestId becomes
        // null.
        return new Core.TraceItem
        {
            ActionName = reader.GetStringSafe(0),
            Message = reader.GetStringSafe(1),
            CreateDtTm = GetDateTimeSafe(reader),
            Severity = (Core.TraceSeverity)reader.GetInt32Safe(3),
            Level = (Core.FileTraceLevel)reader.GetInt32Safe(4),
            ParentJobId = reader.GetInt64Safe(5),
            JobId = reader.GetInt64Safe(6),
            Document = reader.GetStringSafe(7),
            TraceEvent = string.IsNullOrEmpty(reader.GetStringSafe(8))
                ? default(Core.TraceEvent)
                : (Core.TraceEvent)Enum.Parse(typeof(Core.TraceEvent), reader.GetStringSafe(8), true),
            SqlStatement = reader.GetStringSafe(9),
            AdditionalInfoType = string.IsNullOrEmpty(reader.GetStringSafe(10))
                ? default(Core.AdditionalInfoType)
                : (Core.AdditionalInfoType)Enum.Parse(typeof(Core.AdditionalInfoType), reader.GetStringSafe(10)),
            RecordText = reader.GetStringSafe(11),
            ServerName = reader.GetStringSafe(12),
            ErrorInfo = string.IsNullOrEmpty(reader.GetStringSafe(13))
                ? null
                : (Core.ErrorInfo)Core.XmlConverter.XmlToClassObject(
                    reader.GetStringSafe(13), typeof(Core.ErrorInfo)),
            SubProcessId = reader.GetInt32Safe(14),
            RestRequestBody = reader.GetStringSafe(15),
            RequestId = string.IsNullOrEmpty(reader.GetStringSafe(16)) ? null : reader.GetStringSafe(16),
            // Id of the trace record in trace database table
            Id = reader.GetInt32Safe(17),
            TraceSessionId = reader.GetInt32Safe(18),
        };
    }

    /// <summary>
    /// Column 2 is CreateDtTm. A SQLite reader uses its own GetDateTime, and any other reader uses
    /// the GetDateTimeSafe extension.
    /// </summary>
    private static DateTime GetDateTimeSafe(IDataReader reader)
    {
        if (reader is System.Data.SQLite.SQLiteDataReader sqLiteReader)
        {
            return sqLiteReader.GetDateTime(2);
        }

        return reader.GetDateTimeSafe(2);
    }

    /// <summary>
    /// SQL Server and Azure SQL share one reader class, as do MySQL and MariaDB. Any other provider
    /// throws a TransferException whose localized message names dbInfo.DataProvider.
    /// </summary>
    public static TraceReaderDb Create(Core.DatabaseInfo dbInfo)
    {
        switch (dbInfo.GetProvider().SqlProvider)
        {
            case Core.DataProviderType.SqlServer:
            case Core.DataProviderType.AzureSql:
                return new TraceReaderSqlServer(dbInfo);
            case Core.DataProviderType.MySql:
            case Core.DataProviderType.MariaDb:
                return new TraceReaderMySql(dbInfo);
            case Core.DataProviderType.PostgreSql:
                return new TraceReaderPostgreSql(dbInfo);
            case Core.DataProviderType.Sqlite:
                return new TraceReaderSqlite(dbInfo);
            case Core.DataProviderType.Oracle:
                return new TraceReaderOracle(dbInfo);
            default:
                throw new Transfer.TransferException(string.Format(
                    Localization.Localizable.Messages.DataProviderP0IsNotSupportedForRepository.Text,
                    dbInfo.DataProvider), null);
        }
    }
}
