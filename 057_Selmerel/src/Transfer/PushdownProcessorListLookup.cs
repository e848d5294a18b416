/*
 * Pushes a code-lookup map into SQL through a temporary table holding InputValue/Value pairs from
 * the lookup list. The query is joined to that table on InputValue, and Value is exposed as the
 * result. Attached pushdown adds the result as an element, reroutes maps to it, and removes the
 * action. Detached pushdown joins on a caller-supplied expression and returns the Value
 * expression. The before statements create and fill the table and the after statements drop it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

[PushdownProcessor(templateName: "ListLookup")]
internal class PushdownProcessorListLookup : PushdownSingleProcessorBase
{
    /// <summary>
    /// Created on every attached AddJoin call and on the first detached call; later detached calls
    /// reuse it under new aliases.
    /// </summary>
    private Table TempTable;

    public PushdownProcessorListLookup(
        DataflowChainItemBase chainItem,
        PushdownContext context,
        bool isDetached
    ): base(chainItem, context, isDetached) { }

    public override bool CanPushdown
    {
        get { return ChainItem.PrecedingSingleProcessors.Count == 0; }
    }

    /// <summary>
    /// Detached calls get numbered aliases; for example, item "Map" on call 2 gives "Map2", so
    /// repeated joins to one temp table stay distinct.
    /// </summary>
    private string Alias
    {
        get { return IsDetached ? ChainItem.Name + PushdownCallCount : ChainItem.Name; }
    }

    protected override bool Pushdown()
    {
        var itemData = (DataflowItemDataCodeLookupMap)ChainItem.Action.ItemData;
        var columnAlias = ChainItem.Name + ".Value";

        // The element is added first so that GetStartExpression below can resolve this same column
        // alias for the join key.
        PdActionInfo.AddElementAndRerouteMaps(columnAlias, itemData.OutboundMeta.Elements[0],
            new SqlColumn { TableAlias = ChainItem.Name, Name = "Value" }, false);

        var startElement = PdActionInfo.GetStartExpression(ChainItem.Name + ".Value");

        var join = AddJoin(startElement);

        PdActionInfo.CurrentQuery.AddJoin(join);

        RemoveAction(ChainItem.Name);

        return true;
    }

    /// <summary>
    /// Only args[0] is read, as the join's left key; the result reads Value from this call's alias.
    /// </summary>
    protected override SqlExpression PushdownDetached(params SqlExpression[] args)
    {
        var itemData = (DataflowItemDataCodeLookupMap)ChainItem.Action.ItemData;
        var columnAlias = Alias + ".Value";

        var join = AddJoin(args[0]);

        PdActionInfo.CurrentQuery.AddJoin(join);

        return PdActionInfo.CreateAndAddPushdownElement(columnAlias, itemData.OutboundMeta.Elements[0],
            new SqlColumn { TableAlias = Alias, Name = "Value" }, false).Expression;
    }

    private Table CreateTemporaryTable(DataflowItemDataCodeLookupMap itemData)
    {
        // The name joins the provider's temp prefix, the item name and the job id; both columns
        // are 255-character non-null strings.
        var table = new Table { Name = $"{DbInfo.GetProvider().TempTablePrefix}{ChainItem.Name}{Context.JobId}" };

        table.AddColumn("InputValue", DataType.String, 255, false);
        table.AddColumn("Value", DataType.String, 255, false);

        var scripts = Provider.GetCreateTableScript(table, true, true);

        foreach (var script in scripts)
        {
            PdActionInfo.BeforeStatements.Add(string.Format(Localizable.Strings.CreatingTemporaryTableForListLookupP0, ChainItem.Name), new SqlSnippet { Text = script });
        }

        var insertCount = 0;
        // Create the insert scripts in an sql statement
        foreach (var insert in itemData.LookupList.Cast<Lookup>().Distinct().Select(
                     pair => Provider.GetInsertScript(table, DbInfo, new[] { pair.IncomingValue, pair.OurValue })))
        {
            PdActionInfo.BeforeStatements.Add(string.Empty, new SqlSnippet { Text = insert });
            insertCount++;
        }

        PdActionInfo.BeforeStatements.Add($"{insertCount} records added to temporary table for list lookup.", (SqlBase)null);

        var dropScript = Provider.GetDropTableScript(table);
        PdActionInfo.AfterStatements.Add(string.Format(Localizable.Strings.DroppingTemporaryTableForListLookupP0, ChainItem.Name), dropScript);

        var message = $"{ChainItem.Name}: List lookup comparison will use default database collating sequence. Case sensitive flag is ignored in pushdown mode.";

        var trace = new TraceItem
        {
            Message = message, TraceEvent = TraceEvent.PushdownOptimization, Severity = TraceSeverity.Notice,
            ActionName = ChainItem.Name
        };

        Context.TraceWriter.Write(trace);

        return table;
    }

    private SqlJoinSimple AddJoin(SqlExpression startElement)
    {
        var itemData = (DataflowItemDataCodeLookupMap)ChainItem.Action.ItemData;

        if (!IsDetached || PushdownCallCount == 0)
        {
            TempTable = CreateTemporaryTable(itemData);
        }

        var join = CreateLookupJoion(ChainItem.Name, TempTable, Alias, true);
        var key = new SqlJoinKey
        {
                Left = startElement,
                Right = new SqlColumn { TableAlias = Alias, Name = "InputValue" }
        };
        join.JoinKeys.Add(key);

        return join;
    }
}
