/*
 * Builds the MySQL existence checks used by change capture, each as SELECT EXISTS(...) over
 * information_schema TABLES or the CDC info table. The CDC tables live in the data table's own
 * schema, and no separate CDC schema is created.
 */
namespace Selmerel.Core;

public class MySqlCdcProvider : CdcProviderBase
{
    public MySqlCdcProvider(CdcProviderOptions options) : base(options)
    {
    }

    public override SqlBase GenerateTableCdcStatusQuery()
    {
        var existsQuery = new SqlQuery();
        existsQuery.Select.AddStar();

        existsQuery.From.Table = new SqlTable() { Name = TABLES, Schema = INFORMATION_SCHEMA };

        existsQuery.Where.AddBinaryExpression(
            new SqlColumn(TABLE_NAME),
            new SqlConstant(BuildCdcTableName(Table)),
            SqlBinaryOperatorType.Equal);

        existsQuery.Where.AddBinaryExpression(
            new SqlColumn(TABLE_SCHEMA), new SqlConstant(GetCdcTableSchema()), SqlBinaryOperatorType.Equal);

        var existsExpression = new SqlExists()
        {
            IsNot = false,
            ExistsQuery = existsQuery,
        };

        // The info-table check is rendered to SQL and appended as a parenthesized snippet, so the
        // status is true only when both the table-specific CDC table and the CDC info table exist
        // in that schema.
        var cdcInfoTableExistsQuery = CdcInfoTableExistsQuery();
        existsQuery.Where.AddSnippet(
            $"({DbInfo.GenerateSql(cdcInfoTableExistsQuery)})", SqlBinaryOperatorType.And);

        var query = new SqlQuery();
        query.Select.AddColumn(existsExpression);

        return query;
    }

    protected override SqlBase CdcInfoTableExistsQuery()
    {
        var existsQuery = new SqlQuery();
        existsQuery.Select.AddStar();

        existsQuery.From.Table = new SqlTable() { Name = TABLES, Schema = INFORMATION_SCHEMA };

        // Matches the info table by name, and by the data table's schema below.
        existsQuery.Where.AddBinaryExpression(
            new SqlColumn(TABLE_NAME),
            new SqlConstant(BuildCdcDatabaseTableName()),
            SqlBinaryOperatorType.Equal);

        existsQuery.Where.AddBinaryExpression(
            new SqlColumn(TABLE_SCHEMA), new SqlConstant(GetCdcTableSchema()), SqlBinaryOperatorType.Equal);

        var existsExpression = new SqlExists()
        {
            IsNot = false,
            ExistsQuery = existsQuery,
        };

        var query = new SqlQuery();
        query.Select.AddColumn(existsExpression);

        return query;
    }

    protected override SqlBase CdcInfoEntryExistsQuery()
    {
        var existsQuery = new SqlQuery();
        existsQuery.Select.AddStar();

        existsQuery.From.Table = new SqlTable() { Name = BuildCdcDatabaseTableName(), Schema = GetCdcTableSchema() };

        // Looks for a row in the CDC info table whose TABLE_NAME equals the data table's
        // schema-qualified name.
        existsQuery.Where.AddBinaryExpression(
            new SqlColumn(TABLE_NAME),
            new SqlConstant(Table.SchemaTableName),
            SqlBinaryOperatorType.Equal);

        var existsExpression = new SqlExists()
        {
            IsNot = false,
            ExistsQuery = existsQuery,
        };

        var query = new SqlQuery();
        query.Select.AddColumn(existsExpression);

        return query;
    }

    /// <summary>
    /// An empty string means no schema statement is produced for MySQL.
    /// </summary>
    protected override string CreateCdcSchema()
    {
        return string.Empty;
    }

    protected override string GetCdcTableSchema()
    {
        return Table.Schema;
    }
}
