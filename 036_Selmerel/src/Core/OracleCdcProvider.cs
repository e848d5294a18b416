/*
 * Builds the Oracle existence checks used by change capture. Instead of using EXISTS, they count
 * matching entries in ALL_OBJECTS owned by the data table's schema. The status query wraps that
 * count in a CASE selected from DUAL. IsFirstRun runs the inherited last-run query through the
 * provider and compares the result with DateTime.MinValue.
 */
using System;
using System.Collections.Generic;

namespace Selmerel.Core;

public class OracleCdcProvider : CdcProviderBase
{
    public OracleCdcProvider(CdcProviderOptions options) : base(options)
    {
    }

    public const string ALL_OBJECTS = "ALL_OBJECTS";
    public const string OBJECT_TYPE = "OBJECT_TYPE";
    public const string TABLE = "TABLE";
    public const string OBJECT_NAME = "OBJECT_NAME";
    public const string DUAL = "DUAL";
    public const string OWNER = "OWNER";

    public override SqlBase GenerateTableCdcStatusQuery()
    {
        var query = new SqlQuery();

        var countQuery = new SqlQuery();
        countQuery.Select.AddColumn(new SqlFunction("COUNT", new SqlSnippetExpression(OBJECT_TYPE)));

        countQuery.From.Table = new SqlTable() { Name = ALL_OBJECTS };

        countQuery.Where.AddBinaryExpression(new SqlColumn(OBJECT_TYPE), new SqlConstant(TABLE),
            SqlBinaryOperatorType.Equal);

        // The table-specific CDC table and the CDC info table are matched together in one IN list.
        countQuery.Where.AddBinaryExpression(new SqlColumn(OBJECT_NAME), new SqlInList(
            new List<string>
            {
                BuildCdcTableName(Table),
                BuildCdcDatabaseTableName()
            }), SqlBinaryOperatorType.In);

        countQuery.Where.AddBinaryExpression(new SqlColumn(OWNER), new SqlConstant(Table.Schema), SqlBinaryOperatorType.Equal);

        // Example: if both tables exist the count is 2 and the CASE yields 1; if only one of them
        // exists the count is 1 and it yields 0.
        var expression = new SqlCase();
        var when = new SqlWhen
        {
            Condition = new SqlBinaryOperator(new SqlSubquery(countQuery),
                new SqlConstant(2), SqlBinaryOperatorType.Equal),
            Then = new SqlConstant(1)
        };

        expression.Whens.Add(when);
        expression.Else = new SqlConstant(0);

        query.Select.AddColumn(expression);
        query.From.Table = new SqlTable { Name = DUAL };

        return query;
    }

    /// <summary>
    /// Counts ALL_OBJECTS entries for the info table under the data table's owner; zero means the
    /// table is absent.
    /// </summary>
    protected override SqlBase CdcInfoTableExistsQuery()
    {
        var query = new SqlQuery();
        query.Select.AddColumn(new SqlFunction("COUNT", new SqlSnippetExpression(OBJECT_TYPE)));

        query.From.Table = new SqlTable() { Name = ALL_OBJECTS };

        query.Where.AddBinaryExpression(new SqlColumn(OBJECT_TYPE), new SqlConstant(TABLE),
            SqlBinaryOperatorType.Equal);

        query.Where.AddBinaryExpression(new SqlColumn(OWNER), new SqlConstant(Table.Schema), SqlBinaryOperatorType.Equal);

        query.Where.AddBinaryExpression(new SqlColumn(OBJECT_NAME), new SqlConstant(BuildCdcDatabaseTableName()),
            SqlBinaryOperatorType.Equal);

        return query;
    }

    protected override SqlBase CdcInfoEntryExistsQuery()
    {
        var query = new SqlQuery();
        // Returns a count rather than a boolean: the number of info-table rows whose TABLE_NAME is
        // the data table's schema-qualified name, read in the data table's database.
        query.Select.AddColumn(new SqlFunction("COUNT", new SqlSnippetExpression(TABLE_NAME)));
        query.From.Table = new SqlTable() { Name = BuildCdcDatabaseTableName(), Schema = GetCdcTableSchema(),
            Database = Table.Database};

        query.Where.AddBinaryExpression(new SqlColumn(TABLE_NAME), new SqlConstant(Table.SchemaTableName),
            SqlBinaryOperatorType.Equal);

        return query;
    }

    public override bool IsFirstRun()
    {
        var query = GenerateLastRunCdcValueQuery();
        var sql = DbInfo.GetProvider()
            .CreateSqlCodeGenerator(query, DbInfo).GenerateSql();

        // The cast requires the scalar to be a DateTime; a first run is recognized only when the
        // stored value equals DateTime.MinValue.
        var value = DbInfo.GetProvider().ExecuteScalar(sql, DbInfo);

        return (DateTime)value == DateTime.MinValue;
    }

    protected override string GetCdcTableSchema()
    {
        return Table.Schema;
    }
}
