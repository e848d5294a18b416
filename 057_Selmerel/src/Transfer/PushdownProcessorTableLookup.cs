/*
 * Turns a database lookup action into a join against the lookup table inside the source query. In
 * attached mode, Pushdown joins on the lookup's inbound columns, exposes each outbound column as a
 * pushdown element and removes the action. In detached mode, each call joins on caller-supplied
 * argument expressions and returns the expression for the single return column; a per-call alias
 * keeps repeated calls apart. A where clause moves the join onto a filtered derived table, which
 * only attached mode supports. CanPushdown gates both modes and records the reason for any refusal
 * in Messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer;

[PushdownProcessor("DBLookup")]
internal class PushdownProcessorTableLookup : PushdownSingleProcessorBase
{
    private readonly DataflowItemDataDbLookupMap Lookup;

    public PushdownProcessorTableLookup(DataflowChainItemBase chainItem,
        PushdownContext context, bool isDetached) : base(chainItem, context, isDetached)
    {
        Lookup = (DataflowItemDataDbLookupMap)chainItem.Action.ItemData;
    }

    /// <summary>
    /// A new value is built on each access. A missing database or server falls back to the lookup's
    /// connection info.
    /// </summary>
    private TableInfo TableInfo => new(Lookup.TableInfo.Name, Lookup.TableInfo.Schema,
        Lookup.TableInfo.Database ?? Lookup.DbInfo.Database, Lookup.TableInfo.Server ?? Lookup.DbInfo.Server);

    public override bool CanPushdown
    {
        get
        {
            // Detached lookups are refused when a where clause is set, in line with the exception
            // thrown in AddJoinDetached.
            if (IsDetached && !string.IsNullOrWhiteSpace(Lookup.WhereClause))
            {
                Messages.Add(string.Format(
                    Localization.Localizable.Messages.CannotPushdownP0_DetachedLookupsWithWhereClauseCannotBePushedDown
                        .Text, ChainItem.Name));
                return false;
            }

            // The join can only be expressed in one query when the lookup and its source share a
            // database instance.
            if (!CommonPushdownMethods.IsDatabaseInstanceSame(PrecedingSource, ChainItem.Action))
            {
                Messages.Add(string.Format(Localization.Localizable.Messages.DatabaseConnectionForSourceAndLookupIsDifferent.Text,
                                                                           ChainItem
                                                                               .Action
                                                                               .Name));
                return false;
            }

            var action = (DataflowItemDataDbLookupMap)ChainItem.Action.ItemData;
            // The error and warning option is reported and then ignored; the checks below still
            // apply to such lookups.
            if (action.UnmappedValueErrorWarning != UnmappedValueErrorWarning.None)
            {
                Messages.Add(Localization.Localizable.Messages.PushdownModeDoesNotGenerateWarningsOrErrors_ErrorwarningOptionWillBeIgnored.Text);
            }

            // Lookups set to return every matching record are refused.
            if (action.MultipleMatchesFoundOption == MultipleRecordsFoundOption.ReturnAll)
            {
                Messages.Add(string.Format(
                    Localization.Localizable.Messages.CannotPushdownTableLookupP0_OnlyLookupsWithOptionReturnAll
                                .Text,
                                action.Name));
                return false;
            }

            // Lookups with a dynamic cache are refused.
            if (action.IsDynamicCache)
            {
                Messages.Add(string.Format(Localization.Localizable.Messages
                                .CannotPushdownTableLookupP0_DynamicCacheIsNotAllowedInPushdown.Text,
                                ChainItem.Name));
                return false;
            }

            return true;
        }
    }

    private string TableAlias
    {
        get
        {
            // Detached aliases carry the call count. A lookup named "Cust" gets "Cust0" on its
            // first detached call and "Cust1" on its second, because the count is incremented only
            // after each call returns.
            var tableAlias = IsDetached ? Lookup.Name + (PushdownCallCount) : Lookup.Name;
            return tableAlias;
        }
    }

    protected override bool Pushdown()
    {
        if (!base.Pushdown()) return false;
        AddJoin();
        RemoveAction(ChainItem.Name);
        return true;
    }

    protected override SqlExpression PushdownDetached(SqlExpression[] args)
    {
        return AddJoinDetached(args);
    }

    private void AddJoin()
    {
        // Output elements are registered before the join is added to the current query.
        AddLookupOutputElements();

        var join = string.IsNullOrWhiteSpace(Lookup.WhereClause) ? BuildLookupJoin() : BuildLookupJoinWithWhere();
        PdActionInfo.CurrentQuery.AddJoin(join);
    }



    private SqlExpression AddJoinDetached(SqlExpression[] args)
    {
        if (!string.IsNullOrWhiteSpace(Lookup.WhereClause))
        {
            throw new TransferException(Localization.Localizable.Messages.PushdownOfDetachedDatabaseLookupWithWhereClauseIsNotSupported.Text);
        }

        // The output element is created before the join, and the join uses the same alias.
        var output = AddDetachedOutput();

        var join = BuildLookupJoin(args);
        PdActionInfo.CurrentQuery.AddJoin(join);
        return output;
    }

    private SqlJoinBase BuildLookupJoinWithWhere()
    {
        var derivedTable = new SqlQuery();
        var tableRef = new SqlTable(TableInfo, null);
        tableRef.Database ??= DbInfo.Database;
        tableRef.Alias = TableAlias;
        derivedTable.From.Table = tableRef;

        var elementDict = new Dictionary<string, string>();
        // The Where filter runs lazily during the loop, so it sees names added in earlier
        // iterations. A column that is both inbound and outbound is therefore selected only once.
        var outputColumns = Lookup.InboundColumns.Concat(Lookup.OutboundColumns)
            .Where(column => !elementDict.ContainsKey(column.Name));
        foreach (var column in outputColumns)
        {
            elementDict.Add(column.Name, column.Name);
            var sqlColumn = new SqlSelectItemColumn() { Column = new SqlColumn() { Name = column.Name } };
            derivedTable.Select.SelectItems.Add(sqlColumn);
        }

        // The where clause is added as raw snippet text inside the derived table. The derived
        // table takes the same alias a plain join would use, so join keys and output columns
        // resolve the same way.
        derivedTable.Where.AddSnippet(Lookup.WhereClause);
        var innerDerived = new SqlDerivedTable(derivedTable, TableAlias);
        var join = new SqlJoinEx() { JoinQuery = innerDerived, JoinType = SqlJoinType.Inner };
        AddJoinKeys(join);

        return join;
    }

    private SqlJoinBase BuildLookupJoin(SqlExpression[] args = null)
    {
        // The join is always an inner join, so source rows with no lookup match drop out of the
        // query.
        var join = CreateLookupJoion(ChainItem.Name, TableInfo, TableAlias, false);
        if (IsDetached)
        {
            AddJoinKeysDetached(join, args);
        }
        else
        {
            AddJoinKeys(join);
        }

        return join;
    }

    private void AddJoinKeys(SqlJoinBase join)
    {
        var inboundKeys = Lookup.InboundColumns.Select(item => item.Name);
        foreach (var inboundKey in inboundKeys)
        {
            // Each inbound column is joined to the expression that feeds "LookupName.Column" in
            // the source query.
            var startExpression = PdActionInfo.GetStartExpression(Lookup.Name + "." + inboundKey);
            AddJoinKey(join, inboundKey, startExpression);
        }
    }

    private void AddJoinKeysDetached(SqlJoinBase join, SqlExpression[] args)
    {
        var index = 0;
        // Keys are paired by position: the first input parameter with args[0], the second with
        // args[1], and so on. args therefore needs at least as many entries as there are input
        // parameters.
        foreach (var inputParam in Lookup.InputParameters)
        {
            AddJoinKey(join, inputParam, args[index++]);
        }
    }

    private void AddJoinKey(SqlJoinBase join, string elementName, SqlExpression startElement)
    {
        // Left is the source-side expression and Right is the lookup table column under the
        // current alias.
        var joinKey = new SqlJoinKey()
        {
            Left = startElement,
            Right = new SqlColumn() { TableAlias = TableAlias, Name = elementName },
        };

        join.JoinKeys.Add(joinKey);
    }

    private void AddLookupOutputElements()
    {
        var action = (DataflowItemDataDbLookupMap)ChainItem.Action.ItemData;
        var outboundKeys = action.OutboundColumns.Select(item => item.Name);
        foreach (var outboundKey in outboundKeys)
        {
            var sqlExpr = BuildSqlExpression(outboundKey);
            var path = TableAlias + "." + outboundKey;
            var metaElement = action.LookupMeta.Elements[outboundKey];
            PdActionInfo.AddElementAndRerouteMaps(path, metaElement, sqlExpr, false);
        }
    }

    private SqlExpression AddDetachedOutput()
    {
        var column = Lookup.ReturnColumnName;
        var path = TableAlias + "." + column;
        var metaElement = Lookup.LookupMeta.Elements[column];
        var sqlExpr = BuildSqlExpression(Lookup.ReturnColumnName);

        // Unlike attached mode, the detached output is only registered as an element, and its
        // expression is handed back to the caller.
        var pdElement = PdActionInfo.CreateAndAddPushdownElement(path, metaElement, sqlExpr);
        return pdElement.Expression;
    }

    private SqlExpression BuildSqlExpression(string columnName)
    {
        SqlExpression sqlExpression = new SqlColumn() { Name = columnName, TableAlias = TableAlias };
        // With SetToDefault and a non-blank default, unmatched rows yield the default through a
        // COALESCE. The default is always sent as a string constant.
        if (Lookup.UnmappedValueOption == UnmappedValueOption.SetToDefault &&
            !string.IsNullOrWhiteSpace(Lookup.UnmappedValueDefault))
        {
            var unmappedValue = new SqlConstant()
            {
                DataType = DataType.String,
                Value = Lookup.UnmappedValueDefault
            };
            sqlExpression = Provider.PushdownInfo.BuildCoalesce(sqlExpression, unmappedValue);
        }

        return sqlExpression;
    }
}
