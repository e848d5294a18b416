/*
 * Builds the SQL Server existence checks used by change capture. Each method returns an IF
 * EXISTS(...) statement whose branches select a constant true or false value, so the caller
 * receives a single-row result rather than a boolean expression. The status check needs both the
 * table-specific CDC table and the CDC info table. The info-table check needs only the info table.
 * The entry check looks for this data table's row inside the info table.
 */
namespace Selmerel.Core;

public class SqlServerCdcProvider : CdcProviderBase
{
    public SqlServerCdcProvider(CdcProviderOptions options):base(options)
    { 
    }

    public override SqlBase GenerateTableCdcStatusQuery()
    {
        var existsQuery = new SqlQuery();
        existsQuery.Select.AddColumn(TABLE_SCHEMA);

        existsQuery.From.Table = new SqlTable() { Name = TABLES, Schema = INFORMATION_SCHEMA };

        // Both table names go into one IN list against INFORMATION_SCHEMA.TABLES.
        existsQuery.Where.AddBinaryExpression(
            new SqlColumn(TABLE_NAME),
            new SqlInList(new string[] {BuildCdcTableName(Table), BuildCdcDatabaseTableName()}),
            SqlBinaryOperatorType.In);

        // Grouping by schema with HAVING COUNT = 2 requires both tables to be in the same schema.
        // Example: with the CDC table in dbo and the info table in cdc, there are two groups of 1,
        // so EXISTS is false.
        existsQuery.GroupBy = new SqlGroupBy();
        existsQuery.GroupBy.AddColumn(TABLE_SCHEMA, default);
        existsQuery.Having = new SqlHaving()
        {
            Expression =  new SqlBinaryOperator()
            {
                Left = new SqlFunction("COUNT", new SqlSnippetExpression(TABLE_SCHEMA)),
                Operator = SqlBinaryOperatorType.Equal,
                Right = new SqlConstant("2")

            }
        };
        
        var existsExpression = new SqlExists()
        {
            IsNot = false,
            ExistsQuery = existsQuery,
        };

        // The IF/ELSE turns the EXISTS test into a selected value: True when it holds, False
        // otherwise.
        var ifQuery = new SqlIf
        {
            Condition = existsExpression
        };

        var thenQuery = new SqlQuery();
        var selectNodeForTrue = new SqlSelect();
        selectNodeForTrue.AddConstantColumn("True");

        thenQuery.AddSelectColumn(selectNodeForTrue);
        ifQuery.Then = thenQuery;

        var elseQuery = new SqlQuery();

        var selectNodeForFalse = new SqlSelect();
        selectNodeForFalse.AddConstantColumn("False");

        elseQuery.AddSelectColumn(selectNodeForFalse);
        ifQuery.Else = elseQuery;

        return ifQuery;
    }

    protected override SqlBase CdcInfoTableExistsQuery()
    {
        var existsQuery = new SqlQuery();
        existsQuery.Select.AddColumn(TABLE_NAME);

        existsQuery.From.Table = new SqlTable() { Name = TABLES, Schema = INFORMATION_SCHEMA};

        // Matches on table name only, in any schema.
        existsQuery.Where.AddBinaryExpression(
            new SqlColumn(TABLE_NAME),
            new SqlConstant(BuildCdcDatabaseTableName()),
            SqlBinaryOperatorType.Equal);

        var existsExpression = new SqlExists()
        {
            IsNot = false,
            ExistsQuery = existsQuery,
        };

        var ifQuery = new SqlIf
        {
            Condition = existsExpression
        };

        var thenQuery = new SqlQuery();
        var selectNodeForTrue = new SqlSelect();
        // Here the then and else constants come from localized strings, while the status query
        // uses the literals True and False.
        selectNodeForTrue.AddConstantColumn(Selmerel.Localization.Localizable.Strings.True);

        thenQuery.AddSelectColumn(selectNodeForTrue);
        ifQuery.Then = thenQuery;

        var elseQuery = new SqlQuery();

        var selectNodeForFalse = new SqlSelect();
        selectNodeForFalse.AddConstantColumn(Selmerel.Localization.Localizable.Strings.False1);

        elseQuery.AddSelectColumn(selectNodeForFalse);
        ifQuery.Else = elseQuery;

        return ifQuery;
    }

    protected override SqlBase CdcInfoEntryExistsQuery()
    {
        var existsQuery = new SqlQuery();
        // Selecting ID only gives the subquery a column; EXISTS depends on whether any row
        // matches.
        existsQuery.Select.AddColumn(ID);

        existsQuery.From.Table = new SqlTable() { Name = BuildCdcDatabaseTableName(), Schema = GetCdcTableSchema() };

        // Matches the info-table row keyed by the data table's schema-qualified name.
        existsQuery.Where.AddBinaryExpression(
            new SqlColumn(TABLE_NAME),
            new SqlConstant(Table.SchemaTableName),
            SqlBinaryOperatorType.Equal);

        var existsExpression = new SqlExists()
        {
            IsNot = false,
            ExistsQuery = existsQuery,
        };

        var ifQuery = new SqlIf
        {
            Condition = existsExpression
        };

        var thenQuery = new SqlQuery();
        var selectNodeForTrue = new SqlSelect();
        selectNodeForTrue.AddConstantColumn(Selmerel.Localization.Localizable.Strings.True);
        thenQuery.AddSelectColumn(selectNodeForTrue);
        ifQuery.Then = thenQuery;

        var elseQuery = new SqlQuery();

        var selectNodeForFalse = new SqlSelect();
        selectNodeForFalse.AddConstantColumn(Selmerel.Localization.Localizable.Strings.False);
        elseQuery.AddSelectColumn(selectNodeForFalse);
        ifQuery.Else = elseQuery;
        return ifQuery;
    }
}
