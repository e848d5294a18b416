/*
 * Builds Oracle change-capture triggers as row-level PL/SQL triggers created with CREATE OR
 * REPLACE, reading values through :new, or :old for deletes. Column names in the insert list are
 * double-quoted and upper-cased. Update triggers test UPDATING for each listed column. Drops run
 * inside an anonymous block that suppresses one specific error code.
 */
using System.Text;

namespace Selmerel.Core;

class TriggerGeneratorOracle : CdcTriggerGenerator
{
    public TriggerGeneratorOracle(CdcTriggerOptions2 cdc) : base(cdc)
    {
    }

    protected override string GetColumnStr(Table cdcTable)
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

                // Example: column CpCdcAction becomes "CPCDCACTION"; the quotes keep that exact
                // upper-case form.
                sb.Append($"\"{column.Name.ToUpper()}\"");
            }
        }
        return sb.ToString();
    }

    protected override string GetPrefix(ChangeTypes2 changeType)
    {
        if (changeType == ChangeTypes2.Delete)
        {
            return ":old";
        }
        return ":new";
    }

    protected override string GetInsert(Table cdcTable, ChangeTypes2 changeType)
    {
        // The insert sits in its own BEGIN ... END block, so it can follow FOR EACH ROW directly
        // or sit inside the update trigger's IF.
        return "\r\n            BEGIN\r\n" +
               $"            INSERT INTO {CdcTableName} ( {GetColumnStr(cdcTable)} ) VALUES ( {GetValueStr(cdcTable, GetPrefix(changeType), changeType)} ); \r\n" +
               "            END;";
    }

    protected override string GenerateCreateTrigger(Table cdcTable, ChangeTypes2 changeType, string name)
    {
        return $"CREATE OR REPLACE TRIGGER {name} AFTER {GetChangeTypeStr(changeType)} ON {DataTableName}\n" +
               $" FOR EACH ROW\n" +
               $" {GetInsert(cdcTable, changeType)}";
    }

    protected override string GenerateUpdateTrigger(Table cdcTable, ChangeTypes2 changeType, string name)
    {
        return $"CREATE OR REPLACE TRIGGER {name} AFTER {GetChangeTypeStr(changeType)} ON {DataTableName}\n" +
               $" FOR EACH ROW\n" +
               $" BEGIN\n" +
               $" IF {GetFiringConditions()} THEN {GetInsert(cdcTable, changeType)} END IF;\n" +
               $" END;\n";
    }

    protected override string GetFiringConditions()
    {
        var sb = new StringBuilder();
        foreach (string changeColumn in ChangeColumns)
        {
            if (sb.Length != 0)
            {
                sb.Append(" OR ");
            }

            // Uses the column name as given, in single quotes, without the provider's quoting.
            sb.Append($"UPDATING ('{changeColumn}')");
        }

        return sb.ToString();
    }

    protected override string GenerateDropTrigger(string schema, string triggerName)
    {
        // The drop runs through EXECUTE IMMEDIATE; any error other than SQLCODE -4080 is raised
        // again.
        return $"BEGIN EXECUTE IMMEDIATE 'DROP TRIGGER ' || '{triggerName}';\n" +
               " EXCEPTION\n" +
               "WHEN OTHERS THEN\n" +
               "IF SQLCODE != -4080 THEN\n" +
               "RAISE;\n" +
               "END IF;\n" +
               "END;";
    }
}
