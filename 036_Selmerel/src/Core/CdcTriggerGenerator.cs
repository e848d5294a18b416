/*
 * Builds SQL text for change-capture triggers that copy each inserted, updated or deleted row of a
 * data table into a CDC table. The constructor copies the options object into protected fields.
 * The provider taken from DbInfo quotes names and supplies the current-date function. Generate
 * walks Insert, Update and Delete in that order, and for each flag set it emits an optional drop
 * statement followed by the create statement; GenerateDropTriggers emits only the drops. Engine
 * subclasses override the virtual pieces (prefix, insert body, column lists, firing conditions,
 * drop syntax), while the order of assembly stays here.
 */
using System.Collections.Generic;
using System.Text;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core;

/// <summary>
/// Input for a generator: ChangeTypes defaults to All, and ChangeColumns is read only when building
/// update triggers.
/// </summary>
public class CdcTriggerOptions2
{
    public Table CdcTable { get; set; }
    public ChangeTypes2 ChangeTypes { get; set; } = ChangeTypes2.All;
    public DatabaseInfo DbInfo { get; set; }
    public TableInfo DataTable { get; set; }
    public string[] ChangeColumns { get; set; }
}

public abstract class CdcTriggerGenerator
{
    public const string CDC = nameof(CDC);
    public const string StrCdcKeyField = "CpCdcKeyField";
    public const string StrCdcAction = "CpCdcAction";
    public const string StrCreatedDt = "CpCdcCreatedDt";
    public const string StrChangeTimestamp = "CpCdcChangeTimestamp";
    public const string StrID = "CpCdcID";
    
    /// <summary>
    /// Format string for the error thrown on a change type that has no SQL keyword; its placeholder
    /// receives that change type.
    /// </summary>
    readonly string InvalidChangeType = Strings.InvalidChangeTypeP0;
    protected readonly IDbProvider _provider;
    protected Table CdcTable;
    protected string[] ChangeColumns;
    protected ChangeTypes2 ChangeTypes;
    protected TableInfo DataTableInfo;

    /// <summary>
    /// Defaults to GO; the MySQL generator replaces it with a semicolon.
    /// </summary>
    public virtual string DbProviderBatchTerminator { get; set; } = "GO";

    protected CdcTriggerGenerator(CdcTriggerOptions2 options)
    {
        // GetProvider is called once here, and every later name quoting goes through this
        // provider.
        _provider = options.DbInfo.GetProvider();
        DataTableInfo = options.DataTable;
        CdcTable = options.CdcTable;
        ChangeTypes = options.ChangeTypes;
        ChangeColumns = options.ChangeColumns;
    }

    protected string DataTableName => _provider.BuildTableName(DataTableInfo);
    protected string CdcTableName => _provider.BuildTableName(CdcTable);

    /// <summary>
    /// Example: ChangeTypes Insert|Delete with generateDrops true yields four statements in order:
    /// drop and create for Insert, then drop and create for Delete.
    /// </summary>
    public string[] Generate(bool generateDrops = true)
    {
        var result = new List<string>();
        if (ChangeTypes.HasFlag(ChangeTypes2.Insert))
        {
            result.AddRange(GenerateCreateTrigger(CdcTable, ChangeTypes2.Insert, generateDrops));
        }

        if (ChangeTypes.HasFlag(ChangeTypes2.Update))
        {
            result.AddRange(GenerateCreateTrigger(CdcTable, ChangeTypes2.Update, generateDrops));
        }

        if (ChangeTypes.HasFlag(ChangeTypes2.Delete))
        {
            result.AddRange(GenerateCreateTrigger(CdcTable, ChangeTypes2.Delete, generateDrops));
        }
        
        return result.ToArray();
    }

    public string[] GenerateDropTriggers()
    {
        var result = new List<string>();
        if (ChangeTypes.HasFlag(ChangeTypes2.Insert))
        {
            result.AddRange(GenerateDropTrigger(ChangeTypes2.Insert));
        }

        if (ChangeTypes.HasFlag(ChangeTypes2.Update))
        {
            result.AddRange(GenerateDropTrigger(ChangeTypes2.Update));
        }

        if (ChangeTypes.HasFlag(ChangeTypes2.Delete))
        {
            result.AddRange(GenerateDropTrigger(ChangeTypes2.Delete));
        }

        return result.ToArray();
    }

    protected string GetTriggerName(TableInfo tableInfo, ChangeTypes2 changeType)
    {
        // Example: a table named Sales-Data with changeType Update gives CDC_Sales_Data_Update,
        // because hyphens become underscores and the flag name is appended.
        var tableName = tableInfo.Name.RemoveChars(' ').Replace("-", "_");
        return $"{CDC}_{tableName}_{changeType}";
    }

    protected string GetSequenceName(TableInfo tableInfo, ChangeTypes2 changeType)
    {
        // Uses the table name unchanged, unlike GetTriggerName.
        return $"Sequence_{tableInfo.Name}_{changeType}";
    }

    protected virtual string GetChangeTypeStr(ChangeTypes2 changeType)
    {
        switch (changeType)
        {
            case ChangeTypes2.Insert:
                return "INSERT";

            case ChangeTypes2.Update:
                return "UPDATE";

            case ChangeTypes2.Delete:
                return "DELETE";
        }

        // Reached for any value other than the three single flags, such as a combination of them.
        throw new DbProviderException(string.Format(InvalidChangeType, changeType));
    }

    /// <summary>
    /// Column list of the INSERT; it must use the same filter and order as GetValueStr so that each
    /// value lands in its column.
    /// </summary>
    protected virtual string GetColumnStr(Table cdcTable)
    {
        var sb = new StringBuilder();
        foreach (IColumn column in cdcTable.Columns)
        {
            if (!column.IsSystemGenerated)
            {
                if (sb.Length != 0)
                {
                    sb.Append(", ");
                }

                sb.Append(_provider.BuildColumnName(column.Name));
            }
        }
        return sb.ToString();
    }

    protected virtual string[] GenerateCreateTrigger(Table cdcTable, ChangeTypes2 changeType, bool generateDrop)
    {
        string triggerName = GetTriggerName(DataTableInfo, changeType);

        // Only update triggers get the form with firing conditions; insert and delete use the
        // plain form.
        string createTrigger = changeType == ChangeTypes2.Update
            ? GenerateUpdateTrigger(cdcTable, changeType, triggerName)
            : GenerateCreateTrigger(cdcTable, changeType, triggerName);

        string dropTrigger = null;

        if (generateDrop)
        {
            dropTrigger = GenerateDropTrigger(DataTableInfo.Schema, triggerName);
        }

        // If a subclass returns an empty or blank drop, only the create statement is returned.
        if (string.IsNullOrWhiteSpace(dropTrigger))
        {
            return new[] {createTrigger};
        }

        return new[] {dropTrigger, createTrigger};
    }

    protected virtual string[] GenerateDropTrigger(ChangeTypes2 changeType)
    {
        string triggerName = GetTriggerName(DataTableInfo, changeType);
        string dropTrigger = GenerateDropTrigger(DataTableInfo.Schema, triggerName);

        return new[] {dropTrigger};
    }

    /// <summary>
    /// Statement-level trigger that copies rows from the INSERTED or DELETED pseudo-table chosen by
    /// GetPrefix.
    /// </summary>
    protected virtual string GenerateCreateTrigger(Table cdcTable, ChangeTypes2 changeType, string name)
    {
        return $"CREATE TRIGGER {name}\n" +
               $"ON {DataTableName}\n" +
               $"FOR {GetChangeTypeStr(changeType)} AS\n" +
               $"{GetInsert(cdcTable, changeType)}";
    }

    /// <summary>
    /// Wraps the insert in IF ... BEGIN ... END so rows are logged only when a listed column was
    /// named in the UPDATE; ChangeColumns must be non-null here.
    /// </summary>
    protected virtual string GenerateUpdateTrigger(Table cdcTable, ChangeTypes2 changeType, string name)
    {
        return $"CREATE TRIGGER {name}\n" +
               $"ON {DataTableName}\n" +
               $"FOR {GetChangeTypeStr(changeType)} AS\n" +
               $" IF {GetFiringConditions()}\n" +
               $" BEGIN {GetInsert(cdcTable, changeType)}\n" +
               " END";
    }

    protected virtual string GetFiringConditions()
    {
        var sb = new StringBuilder();
        foreach (string changeColumn in ChangeColumns)
        {
            if (sb.Length != 0)
            {
                sb.Append(" OR ");
            }

            sb.Append($"UPDATE({_provider.BuildColumnName(changeColumn)})");
        }
        return sb.ToString();
    }

    /// <summary>
    /// Update triggers read INSERTED, so they log the values after the change.
    /// </summary>
    protected virtual string GetPrefix(ChangeTypes2 changeType)
    {
        if (changeType == ChangeTypes2.Delete)
        {
            return "DELETED";
        }
        return "INSERTED";
    }

    protected virtual string GetInsert(Table cdcTable, ChangeTypes2 changeType)
    {
        return $"INSERT INTO {CdcTableName} ( {GetColumnStr(cdcTable)} )\n" +
               $" SELECT {GetValueStr(cdcTable, GetPrefix(changeType), changeType)}\n" +
               $"FROM {GetPrefix(changeType)}";
    }

    /// <summary>
    /// Example: columns CpCdcChangeTimestamp, CpCdcAction and Name for an Update give the
    /// provider's current-date function, 'UPDATE' and INSERTED followed by the provider-quoted
    /// Name.
    /// </summary>
    protected virtual string GetValueStr(Table cdcTable, string prefix, ChangeTypes2 changeType)
    {
        var sb = new StringBuilder();
        foreach (TableColumn column in cdcTable.Columns)
        {
            if (!column.IsSystemGenerated)
            {
                if (sb.Length != 0)
                {
                    sb.Append(", ");
                }

                if (column.Name == StrChangeTimestamp)
                {
                    sb.Append(_provider.CurrentDateFunction);
                }
                else if (column.Name == StrCdcAction)
                {
                    sb.Append($"'{changeType.ToString().ToUpper()}'");
                }
                else
                {
                    sb.Append($"{GetPrefix(changeType) + "." + _provider.BuildColumnName(column.Name)}");
                }
            }
        }
        return sb.ToString();
    }

    protected virtual string GenerateDropTrigger(string schema, string triggerName)
    {
        // Example: database Shop, schema dbo and trigger CDC_Orders_Insert give USE [Shop] DROP
        // TRIGGER IF EXISTS [dbo].CDC_Orders_Insert; an empty schema leaves out the bracketed
        // part.
        return
            $"USE [{DataTableInfo.Database}] " +
            $"DROP TRIGGER IF EXISTS {(string.IsNullOrEmpty(schema) ? string.Empty : "[" + schema + "].")}{triggerName}";
    }
}
