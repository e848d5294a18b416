/*
 * Pairs a target column with the SQL expression that supplies its value when data moves from a
 * source schema.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.DataModel.Schema;

public class SourceTargetPair
{
    public readonly IColumn Column;
    public readonly SqlExpression Value;

    public SourceTargetPair(IColumn column, IColumn? value)
    {
        Column = column;
        // The choices are tried in order: a non-null source column is referenced by name even if
        // the target has a default. Otherwise a non-empty default becomes a constant typed as the
        // column. If the default is empty too, the value is SQL NULL.
        Value = value != null
            ? ConvertColumnDataTypeIfNeeded(new SqlColumn(value.Name))
            : !string.IsNullOrEmpty(column.DefaultValue)
            ? ConvertColumnDataTypeIfNeeded(new SqlConstant(column.DefaultValue, column.DataType))
            : new SqlNull();
    }

    private SqlExpression ConvertColumnDataTypeIfNeeded(SqlExpression value) => value;
}
