/*
 * Builds DB2 change-capture triggers with AFTER ... OF ... REFERENCING NEW AS NEW_ROW, and reads
 * every captured value through that correlation name.
 */
namespace Selmerel.Core;

class TriggerGeneratorDb2 : CdcTriggerGenerator
{
    public TriggerGeneratorDb2(CdcTriggerOptions2 cdc) : base(cdc)
    {
    }

    protected override string GenerateCreateTrigger(Table cdcTable, ChangeTypes2 changeType, string name)
    {
        // Placeholders: {0} trigger name, {1} table, {2} change keyword, {3} insert body, {4}
        // correlation name.
        var trigger = "CREATE TRIGGER {0} " +
                      "AFTER {2} OF {1} REFERENCING NEW AS {4}\n" +
                      "{3}";
        return string.Format(trigger, 
            name, 
            DataTableName, 
            GetChangeTypeStr(changeType),
            GetInsert(cdcTable, changeType),
            GetPrefix(changeType));
    }

    protected override string GetPrefix(ChangeTypes2 changeType)
    {
        return "NEW_ROW";
    }
}
