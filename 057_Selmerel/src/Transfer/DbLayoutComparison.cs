/*
 * Compares two field layouts and reports each difference as a trace on the runtime context.
 * Compare first reports fields present on only one side, matched by Name, then checks every field
 * present on both sides. Each reported difference increments DifferenceCount, which is never
 * reset, so calling Compare twice on the same instance doubles it.
 */
using System;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer;

public class DbLayoutComparison
{
    private readonly IFlowRuntimeContext _context;
    private readonly DbLayout _first;
    private readonly DbLayout _second;

    public DbLayoutComparison(IFlowRuntimeContext context, DbLayout first, DbLayout second,
        StringComparer? stringComparer = null)
    {
        _first = first;
        _second = second;
        _context = context;
        // The comparer applies only to column names; field names are matched by the layouts' own
        // Contains and indexer, and other properties are compared with !=.
        StringComparer = stringComparer ?? StringComparer.CurrentCultureIgnoreCase;
    }

    /// <summary>
    /// Counts reported differences. For example, one field missing from the second layout plus a
    /// shared field differing in length and nullability gives 3.
    /// </summary>
    public int DifferenceCount { get; private set; }
    private StringComparer StringComparer { get; }

    public void Compare()
    {
        _first.DbFields.Where(item => !_second.Fields.Contains(item.Name))
            .ForEach(ReportMissingInSecond);
        _second.DbFields.Where(item => !_first.Fields.Contains(item.Name))
            .ForEach(ReportMissingInFirst);

        _first.DbFields.Where(item => _second.Fields.Contains(item.Name))
            .ForEach(item => CompareField(item, (DbLayoutField)_second.Fields[item.Name, true]));
    }

    /// <summary>
    /// Each report in this class goes through here, so each trace adds one to DifferenceCount.
    /// </summary>
    private void AddTrace(string message)
    {
        _context.AddTrace(message, TraceSeverity.Normal);
        DifferenceCount++;
    }

    private void CompareField(DbLayoutField item, DbLayoutField secondField)
    {
        // Every check runs independently, so one field can add several traces and count several
        // times.
        if (item.DataType != secondField.DataType)
            AddTrace($"Field '{item.Name}' has different data types: '{item.DataType}' and '{secondField.DataType}'");
        if (item.Length != secondField.Length)
            AddTrace($"Field '{item.Name}' has different lengths: '{item.Length}' and '{secondField.Length}'");
        if (item.AllowsNull != secondField.AllowsNull)
            AddTrace(
                $"Field '{item.Name}' has different nullability: '{item.AllowsNull}' and '{secondField.AllowsNull}'");
        if (item.DbDataTypeName != secondField.DbDataTypeName)
            AddTrace(
                $"Field '{item.Name}' has different database data type names: '{item.DbDataTypeName}' and '{secondField.DbDataTypeName}'");
        if (item.IsPrimaryKey != secondField.IsPrimaryKey)
            AddTrace(
                $"Field '{item.Name}' has different primary key settings: '{item.IsPrimaryKey}' and '{secondField.IsPrimaryKey}'");
        if (item.IsForeignKey != secondField.IsForeignKey)
            AddTrace(
                $"Field '{item.Name}' has different foreign key settings: '{item.IsForeignKey}' and '{secondField.IsForeignKey}'");
        if (StringComparer.Compare(item.ColumnName, secondField.ColumnName) != 0)
            AddTrace(
                $"Field '{item.Name}' has different column names: '{item.ColumnName}' and '{secondField.ColumnName}'");
        if (item.DecimalLength != secondField.DecimalLength)
            AddTrace(
                $"Field '{item.Name}' has different decimal lengths: '{item.DecimalLength}' and '{secondField.DecimalLength}'");
        if (item.DataModelRole != secondField.DataModelRole)
            AddTrace(
                $"Field '{item.Name}' has different data model roles: '{item.DataModelRole}' and '{secondField.DataModelRole}'");
        if (item.ScdFieldType != secondField.ScdFieldType)
            AddTrace(
                $"Field '{item.Name}' has different SCD field types: '{item.ScdFieldType}' and '{secondField.ScdFieldType}'");
    }

    private void ReportMissingInFirst(DbLayoutField obj)
    {
        AddTrace($"Field '{obj.Name}' is missing in the first data model.");
    }

    private void ReportMissingInSecond(DbLayoutField obj)
    {
        AddTrace($"Field '{obj.Name}' is missing in the second data model.");
    }
}
