/*
 * Builds MySQL change-capture triggers as row-level AFTER triggers whose body inserts one VALUES
 * row into the CDC table from NEW, or from OLD for deletes. Update triggers wrap that insert in IF
 * ... END IF. Drops ignore the schema and end with a semicolon, which matches the overridden batch
 * terminator.
 */
namespace Selmerel.Core;

class TriggerGeneratorMySql : CdcTriggerGenerator
{
    public override string DbProviderBatchTerminator { get; set; } = ";";

    public TriggerGeneratorMySql(CdcTriggerOptions2 cdc) : base(cdc)
    {
    }

    protected override string GenerateCreateTrigger(Table cdcTable, ChangeTypes2 changeType, string name)
    {
        return $"CREATE TRIGGER {name} AFTER {GetChangeTypeStr(changeType)} ON {DataTableName}\n" +
               $" FOR EACH ROW\n" +
               $" {GetInsert(cdcTable, changeType)}";
    }

    protected override string GenerateUpdateTrigger(Table cdcTable, ChangeTypes2 changeType, string name)
    {
        return $"CREATE TRIGGER {name} AFTER {GetChangeTypeStr(changeType)} ON {DataTableName}\n" +
               $" FOR EACH ROW\n" +
               $" BEGIN\n" +
               $" IF {GetFiringConditions()} THEN {GetInsert(cdcTable, changeType)} END IF;\n" +
               $" END\n";
    }

    protected override string GetFiringConditions()
    {
        var sb = new System.Text.StringBuilder();
        foreach (string changeColumn in ChangeColumns)
        {
            if (sb.Length != 0)
            {
                sb.Append(" OR ");
            }

            // The null-safe <=> comparison makes a change between NULL and a value count as a
            // change. Example: a column going from NULL to 5 yields NOT (5 <=> NULL), which is
            // true.
            sb.Append($"NOT NEW.{_provider.BuildColumnName(changeColumn)} <=> OLD.{_provider.BuildColumnName(changeColumn)}");
        }
        return sb.ToString();
    }

    protected override string GetPrefix(ChangeTypes2 changeType)
    {
        if (changeType == ChangeTypes2.Delete)
        {
            return "OLD";
        }
        return "NEW";
    }

    protected override string GetInsert(Table cdcTable, ChangeTypes2 changeType)
    {
        // A single VALUES row fits FOR EACH ROW, where NEW and OLD each hold one row.
        return $"INSERT INTO {CdcTableName} ( {GetColumnStr(cdcTable)} )\n" +
               $" VALUES ( {GetValueStr(cdcTable, GetPrefix(changeType), changeType)} );";
    }

    protected override string GenerateDropTrigger(string schema, string triggerName)
    {
        // schema shouldn't be used here
        return $"DROP TRIGGER IF EXISTS {triggerName};";
    }
}
