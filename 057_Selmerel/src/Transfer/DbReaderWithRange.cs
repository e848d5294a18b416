/*
 * Limits a reader to one slice of a table, split on a partition key column by boundary values from
 * the reader options. Partition 0 takes keys below the first boundary. The last partition takes
 * keys at or above the last boundary. A middle partition i takes keys from boundary i-1 up to
 * boundary i. GetSqlDom adds these bounds as expressions on the query object. GetSql appends the
 * same bounds as text to the base SQL.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer;

internal class DbReaderWithRange : DbReader
{
    /// <summary>
    /// Zero-based index of the slice this reader covers, compared against PartitionCount to pick
    /// the lower, upper or middle range.
    /// </summary>
    private readonly int PartitionIndex;

    public DbReaderWithRange(DbLayout source,
        IFlowRuntimeContext context, int partitionIndex)
        : base(source, context)
    {
        PartitionIndex = partitionIndex;
    }

    public override SqlQuery GetSqlDom()
    {
        SqlQuery sql = base.GetSqlDom();

        AddPartitionWhere(sql);

        return sql;
    }

    private void AddPartitionWhere(SqlQuery query)
    {
        IDbProvider provider = Layout.ReaderOptions.DbInfo.GetProvider();
        string partitionKeyField = provider.BuildColumnName(Layout.ReaderOptions.PartitionKeyField);

        if (PartitionIndex == 0)
        {
            string partitionKeyValue = GetPartitionKeyValue(0);
            // No operator is passed for this upper bound, unlike the >= bounds below. The text
            // form in GetPartitionWhere writes this bound as '<'.
            var left = SqlBinaryOperator.Create(Name, partitionKeyField, partitionKeyValue);

            query.Where.AddExpression(left);
        }
        else if (PartitionIndex == Layout.ReaderOptions.PartitionCount - 1)
        {
            // With PartitionCount 4 the boundaries sit at indexes 0 to 2, so the last partition
            // (index 3) starts at boundary 2.
            string partitionKeyValue = GetPartitionKeyValue(Layout.ReaderOptions.PartitionCount - 2);
            var right = SqlBinaryOperator.Create(Name, partitionKeyField, partitionKeyValue, SqlBinaryOperatorType.GreaterThanEqual);

            query.Where.AddExpression(right);
        }
        else
        {
            string rangeStart = GetPartitionKeyValue(PartitionIndex - 1);
            string rangeEnd = GetPartitionKeyValue(PartitionIndex);

            var left = SqlBinaryOperator.Create(Name, partitionKeyField, rangeStart, SqlBinaryOperatorType.GreaterThanEqual);
            var right = SqlBinaryOperator.Create(Name, partitionKeyField, rangeEnd);

            // The two bounds are joined with AND so that, for index 2, rows with boundary1 <= key
            // < boundary2 are read.
            var expression = new SqlBinaryOperator { Left = left, Right = right, Operator = SqlBinaryOperatorType.And };

            query.Where.AddExpression(expression);
        }
    }

    public override string GetSql()
    {
        string sql = base.GetSql();
        string partitionWhere = GetPartitionWhere();
        bool hasWhere = !string.IsNullOrWhiteSpace(Layout.ReaderOptions.WhereClause);
        // The bound is joined with AND when a where clause is configured, and opens a new WHERE
        // otherwise.
        sql += $"\n{(hasWhere ? "AND" : "WHERE")} {partitionWhere}\n";
        return sql;
    }

    /// <summary>
    /// Text twin of AddPartitionWhere. It builds the same ranges, with the column name quoted by
    /// the provider and a trailing newline.
    /// </summary>
    private string GetPartitionWhere()
    {
        IDbProvider provider = Layout.ReaderOptions.DbInfo.GetProvider();
        string partitionKeyField = provider.BuildColumnName(Layout.ReaderOptions.PartitionKeyField);

        if (PartitionIndex == 0)
        {
            string partitionKeyValue = GetPartitionKeyValue(0);
            return partitionKeyField + " < " + partitionKeyValue + "\n";
        }
        else if (PartitionIndex == Layout.ReaderOptions.PartitionCount - 1)
        {
            string partitionKeyValue = GetPartitionKeyValue(Layout.ReaderOptions.PartitionCount - 2);
            return partitionKeyField + " >= " + partitionKeyValue + "\n";
        }
        else
        {
            string rangeStart = GetPartitionKeyValue(PartitionIndex - 1);
            string rangeEnd = GetPartitionKeyValue(PartitionIndex);
            return $"{partitionKeyField} >= {rangeStart} and {partitionKeyField} < {rangeEnd}\n";
        }
    }

    /// <summary>
    /// The index is capped at PartitionCount - 2, the highest boundary index. The raw value is
    /// converted to the key field's data type, then rendered by the provider as a database literal.
    /// </summary>
    private string GetPartitionKeyValue(int partitionIndex)
    {
        string valueFromIndex = Layout.ReaderOptions.PartitionKeyValues[
            Math.Min(partitionIndex, Layout.ReaderOptions.PartitionCount - 2)];

        Layout.Fields.ContainsInDbColumn(Layout.ReaderOptions.PartitionKeyField, out var field);

        object value = ValueConverter.ChangeType(valueFromIndex, field.DataType);

        return DbInfo.GetProvider().GetDatabaseString(value, DbInfo);
    }
}
