/*
 * Produces PostgreSQL change-capture trigger scripts on top of CdcTriggerGenerator. A PostgreSQL
 * trigger runs a function, so each create set begins with a CREATE OR REPLACE FUNCTION whose body
 * inserts one row into the change table, followed by the base class's trigger scripts. Each drop
 * set ends by dropping that function. Column lists use double-quoted names, and row values come
 * from OLD for deletes and NEW otherwise.
 */
using System.Text;

namespace Selmerel.Core;

class TriggerGeneratorPostgreSql(CdcTriggerOptions2 cdc) : CdcTriggerGenerator(cdc)
{
    protected override string[] GenerateCreateTrigger(Table cdcTable, ChangeTypes2 changeType, bool generateDrop)
    {
        var baseScripts = base.GenerateCreateTrigger(cdcTable, changeType, generateDrop);
        // The function comes first because CREATE TRIGGER ... EXECUTE PROCEDURE needs it to exist
        // already.
        var allScripts = new List<string> { GetInsertFunction(cdcTable, changeType) };
        allScripts.AddRange(baseScripts);
        return allScripts.ToArray();
    }

    protected override string[] GenerateDropTrigger(ChangeTypes2 changeType)
    {
        var allScripts = new List<string>(base.GenerateDropTrigger(changeType));
        // The function is dropped after the triggers, since PostgreSQL refuses to drop a function
        // that a trigger still depends on.
        allScripts.Add(GetDropFunctionScript(changeType));
        return allScripts.ToArray();
    }
    
    protected override string GetValueStr(Table cdcTable, string prefix, ChangeTypes2 changeType)
    {
        var sb = new StringBuilder();
        // Walks the same columns in the same order as GetColumnStr and skips the same
        // system-generated ones, which keeps the values aligned with the column list. The
        // timestamp column gets the provider's current UTC function, and the action column gets a
        // literal such as 'DELETE'. Every other column gets a row reference from GetPrefix, OLD or
        // NEW followed by the provider-built column name.
        foreach (var column in cdcTable.Columns)
        {
            if(column.IsSystemGenerated) continue;
            if (sb.Length > 0)
                sb.Append(", ");

            if (column.Name == StrChangeTimestamp)
            {
                sb.Append(_provider.CurrentUtcDateFunction);
                continue;
            }

            if (column.Name == StrCdcAction)
            {
                sb.Append($"'{changeType.ToString().ToUpper()}'");
                continue;
            }
            
            sb.Append(GetPrefix(changeType) + "." + _provider.BuildColumnName(column.Name));
        }

        return sb.ToString();
    }

    protected override string GetColumnStr(Table cdcTable)
    {
        var sb = new StringBuilder();
        foreach (IColumn column in cdcTable.Columns)
        {
            if(column.IsSystemGenerated) continue;
            if (sb.Length > 0)
                sb.Append(", ");

            // Names are wrapped in double quotes as given, so PostgreSQL matches them
            // case-sensitively.
            sb.Append("\"" + column.Name + "\"");
        }
        return sb.ToString();
    }

    private string GetDropFunctionScript(ChangeTypes2 changeType)
    {
        return "DROP FUNCTION IF EXISTS " + GetInsertFunctionName(CdcTable, changeType) + ";";
    }
    
    protected override string GetPrefix(ChangeTypes2 changeType)
    {
        return changeType == ChangeTypes2.Delete ? "OLD" : "NEW";
    }
    
    protected override string GetInsert(Table cdcTable, ChangeTypes2 changeType)
    {
        return $"INSERT INTO {CdcTableName} ( {GetColumnStr(cdcTable)} ) VALUES ( {GetValueStr(cdcTable, GetPrefix(changeType), changeType)} );";
    }
    
    private string GetInsertFunction(Table cdcTable, ChangeTypes2 changeType)
    {
        return $"""
                CREATE OR REPLACE FUNCTION {GetInsertFunctionName(cdcTable, changeType)}
                            RETURNS TRIGGER 
                            LANGUAGE PLPGSQL
                            AS
                            $$
                            BEGIN
                                {GetInsert(cdcTable, changeType)}
                                RETURN NEW;
                            END;
                            $$
                """;
    }

    private string GetInsertFunctionName(Table? cdcTable, ChangeTypes2 changeType)
    {
        // Spaces and hyphens become underscores, so "order items" with Insert gives
        // insert_in_order_items_for_Insert(). The trailing parentheses let the same string serve
        // in CREATE FUNCTION, EXECUTE PROCEDURE and DROP FUNCTION.
        var cdcTableName = cdcTable?.Name?.Replace(" ", "_").Replace("-", "_");
        return $"insert_in_{cdcTableName}_for_{changeType}()";
    }
    
    protected override string GenerateCreateTrigger(Table? cdcTable , ChangeTypes2 changeType, string name)
    {
        // The trigger name is lowercased, matching how PostgreSQL folds unquoted identifiers.
        return $"CREATE TRIGGER {name.ToLower()} AFTER {GetChangeTypeStr(changeType)} ON {DataTableName}\n FOR EACH ROW\n EXECUTE PROCEDURE {GetInsertFunctionName(cdcTable, changeType)};";
    }

    protected override string GenerateUpdateTrigger(Table cdcTable, ChangeTypes2 changeType, string name)
    {
        // The OF list limits firing to updates of the ChangeColumns.
        return $"CREATE TRIGGER {name.ToLower()} AFTER {GetChangeTypeStr(changeType)} OF {GetFiringConditions()} ON {DataTableName}\n FOR EACH ROW\n EXECUTE PROCEDURE {GetInsertFunctionName(cdcTable, changeType)};";
    }

    protected override string GetFiringConditions()
    {
        var columnsStr = new StringBuilder();
        foreach (var column in ChangeColumns)
        {
            if (columnsStr.Length > 0)
                columnsStr.Append(" , ");

            columnsStr.Append($"\"{column}\"");
        }
        return columnsStr.ToString();
    }

    protected override string GenerateDropTrigger(string schema, string triggerName)
    {
        return String.Format("DROP TRIGGER IF EXISTS {0} ON {1};", triggerName.ToLower(), DataTableName);
    }
}
