/*
 * Helpers for trigger-based change capture. They recognize change tables by name, read the last
 * run time, and narrow a query to rows changed between the last run and the current maximum, using
 * an EXISTS subquery from the provider's CDC provider.
 */
namespace Selmerel.Core;

public class TriggerCdcHelper
{
    public static bool IsCdcTable(string tableName)
    {
        // The name needs at least three underscore-separated parts, with CDC first and CP last, in
        // any letter case. For example, "cdc_orders_cp" matches and "cdc_cp" does not.
        var tableParts = tableName.Split('_');
        return (tableParts.Length >= 3 && (tableParts.First().ToUpper().Equals("CDC") && tableParts.Last().ToUpper().Equals("CP")));
    }

    public static DateTime GetLastRunTime(DataModelCdcOptions options)
    {
        var cdcProviderOptions = new CdcProviderOptions
                {
                    Table = options.Table,
                    PhysicalTable = options.PhysicalTableName,
                    SourceTableAlias = options.Table.Name,
                    DbInfo = options.DbInfo
                };

        return options.DbInfo.GetProvider().CreateCdcProvider(cdcProviderOptions).GetLastRunCdcValue();
    }

    public static DateTime AddTriggerCdcQuery(DataModelCdcOptions options)
    {
        var keys = options.Table.PrimaryKeyColumns.Select(i => i.Name).ToArray();

        var cdcProviderOptions = new CdcProviderOptions
                {
                    Table = options.Table,
                    Columns = keys,
                    PhysicalTable = options.PhysicalTableName,
                    SourceTableAlias = options.Table.Name,
                    DbInfo = options.DbInfo
                };

        var cdc = options.DbInfo.GetProvider().CreateCdcProvider(cdcProviderOptions);
        var maxTime = cdc.GetMaxCdcValue();
        var lastRunTime = cdc.GetLastRunCdcValue();

        // The window runs from the last run value to the maximum read just above, and that maximum
        // is what the method returns.
        cdc.LowerTime = lastRunTime;
        cdc.UpperTime = maxTime;

        // The filter is skipped only when a full load is requested and this is the first run.
        if (!options.PerformFullLoad || !cdc.IsFirstRun())
        {
            // add cdc_.... table expression & .CP exists condition to full query
            options.SqlQuery.Where.AddBinaryExpression(null, new SqlSubquery(cdc.GenerateCdcQuery()), SqlBinaryOperatorType.Exists);
        }

        return maxTime;
    }
}
