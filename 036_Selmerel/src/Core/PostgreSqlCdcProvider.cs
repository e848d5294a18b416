/*
 * Builds the PostgreSQL existence checks used by change capture as SELECT EXISTS(...) queries.
 * Catalog names are lower-cased to information_schema.tables, since PostgreSQL folds unquoted
 * identifiers to lower case.
 */
namespace Selmerel.Core;

public class PostgreSqlCdcProvider : CdcProviderBase
{
    public PostgreSqlCdcProvider(CdcProviderOptions options) : base(options)
    {
    }

    public override SqlBase GenerateTableCdcStatusQuery()
    {
        var existsQuery = new SqlQuery();
        existsQuery.Select.AddStar();

        existsQuery.From.Table = new SqlTable
        {
            Name = TABLES.ToLower(),
            Schema = INFORMATION_SCHEMA.ToLower()
        };

        // The status check matches the table-specific CDC table by name alone, in any schema, and
        // does not look at the CDC info table.
        existsQuery.Where.AddBinaryExpression(
            new SqlColumn(TABLE_NAME.ToLower()),
            new SqlConstant(BuildCdcTableName(Table)),
            SqlBinaryOperatorType.Equal);

        // IsNot false keeps the test as EXISTS rather than NOT EXISTS.
        var existsExpression = new SqlExists()
        {
            IsNot = false,
            ExistsQuery = existsQuery
        };

        var query = new SqlQuery();
        query.Select.AddColumn(existsExpression);

        return query;
    }

    protected override SqlBase CdcInfoTableExistsQuery()
    {
        var existsQuery = new SqlQuery();
        existsQuery.Select.AddStar();

        existsQuery.From.Table = new SqlTable { Name = TABLES.ToLower(), Schema = INFORMATION_SCHEMA.ToLower() };

        // Unlike the status check, this one also filters by the CDC schema.
        existsQuery.Where.AddBinaryExpression(
            new SqlColumn(TABLE_NAME.ToLower()),
            new SqlConstant(BuildCdcDatabaseTableName()),
            SqlBinaryOperatorType.Equal);

        existsQuery.Where.AddBinaryExpression(
            new SqlColumn(TABLE_SCHEMA.ToLower()), new SqlConstant(GetCdcTableSchema()), SqlBinaryOperatorType.Equal);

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

        existsQuery.From.Table = new SqlTable { Name = BuildCdcDatabaseTableName(), Schema = GetCdcTableSchema() };

        // Tests whether the info table holds a row for the data table's schema-qualified name.
        existsQuery.Where.AddBinaryExpression(
            new SqlColumn(TABLE_NAME),
            new SqlConstant(Table.SchemaTableName),
            SqlBinaryOperatorType.Equal);

        var existsExpression = new SqlExists()
        {
            IsNot = false,
            ExistsQuery = existsQuery
        };

        var query = new SqlQuery();
        query.Select.AddColumn(existsExpression);

        return query;
    }
}
