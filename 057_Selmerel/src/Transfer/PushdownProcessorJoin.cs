/*
 * Pushes a two-input join down into SQL once both inputs have been pushed down to the same
 * database instance. When both inputs are still plain tables, the two infos are merged and a
 * simple table join is added. Otherwise each side's query is wrapped as a derived table and those
 * are joined. In both cases IsRightMasterAction picks the surviving side, which absorbs the other
 * side's elements and statements. The other side's action and the join item are then removed, and
 * maps are routed to the survivor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

[PushdownProcessor(templateName: "Join")]
internal class PushdownProcessorJoin : PushdownActionProcessorBase
{
    /// <summary>
    /// Aliases for the two derived tables in the query path; BuildJoin also qualifies every key
    /// column with them, so they must match the SqlDerivedTable aliases.
    /// </summary>
    internal const string LeftAlias = "LEFT_";
    internal const string RightAlias = "RIGHT_";

    private readonly DataflowItemDataRelationalJoin JoinItemData;
    private readonly FlowDocumentItemAction LeftAction;
    private readonly FlowDocumentItemAction RightAction;

    /// <summary>
    /// These four are assigned only in Pushdown, so every helper that reads them is valid only
    /// after Pushdown has run.
    /// </summary>
    private PushdownActionInfo LeftPdInfo;

    private FlowDocumentItemAction PushedLeft;

    private FlowDocumentItemAction PushedRight;

    private PushdownActionInfo RightPdInfo;

    public PushdownProcessorJoin(DataflowChainItemBase chainItem, PushdownContext context)
        : base(chainItem, context, false)
    {
        JoinItemData = (DataflowItemDataRelationalJoin)ChainItem.Action.ItemData;

        if (JoinItemData.LeftAnchor != null)
        {
            LeftAction = Context.GetAction(JoinItemData.LeftAnchor.NonDefaultTopMetaName);
        }
        if (JoinItemData.RightAnchor != null)
        {
            RightAction = Context.GetAction(JoinItemData.RightAnchor.NonDefaultTopMetaName);
        }
    }

    public override bool CanPushdown
    {
        get
        {
            // Checks run in this order: join keys present, two distinct input actions, then both
            // sources eligible and on the same database instance; only the first two record a
            // message.
            if (JoinItemData.JoinKeys.Count == 0)
            {
                Messages.Add(Localizable.Messages.NoJoinKeysSpecified.Text);
                return false;
            }

            if (LeftAction.Name == RightAction.Name)
            {
                Messages.Add(Localizable.Messages.LeftAndRightJoinKeysMustBeMappedToTwoDifferentActions.Text);
                return false;
            }

            var dbInstanceIsTried = CommonPushdownMethods.IsDatabaseInstanceSame(LeftAction, RightAction);

            return CommonPushdownMethods.IsPushdownEligibleSource(LeftAction) &&
                   CommonPushdownMethods.IsPushdownEligibleSource(RightAction) &&
                   dbInstanceIsTried;
        }
    }

    protected override bool Pushdown()
    {
        PushedLeft = Context.PushdownSource(LeftAction);
        PushedRight = Context.PushdownSource(RightAction);
        LeftPdInfo = CommonPushdownMethods.GetPushdownInfo(PushedLeft);
        RightPdInfo = CommonPushdownMethods.GetPushdownInfo(PushedRight);

        // The simple table join is used only when both sides report Table status; a table paired
        // with a query goes through the derived-table path.
        if (!AreBothTables())
        {
            return JoinQueries();
        }

        return JoinTables();
    }

    private bool AreBothTables()
    {
        return LeftPdInfo.QueryStatus == PushdownQueryStatus.Table &&
               RightPdInfo.QueryStatus == PushdownQueryStatus.Table;
    }

    private bool JoinQueries()
    {
        if (!IsRightMasterAction())
        {
            return JoinIntoLeftAction();
        }

        return JoinIntoRightAction();
    }

    private bool JoinIntoLeftAction()
    {
        // The left derived table becomes FROM and the right one is joined, so the SQL reads LEFT_
        // join RIGHT_ whichever info survives.
        var alias = new SqlDerivedTable(LeftPdInfo.CurrentQuery, LeftAlias);
        var rightAlias = new SqlDerivedTable(RightPdInfo.CurrentQuery, RightAlias);

        // Elements are flagged by side before merging; the Select lambda sets IsJoinRhs on each
        // right element as AddRange enumerates it.
        LeftPdInfo.Elements.ForEach(item => item.IsJoinRhs = false);

        LeftPdInfo.Elements.AddRange(
            RightPdInfo.Elements.Select(item =>
            {
                item.IsJoinRhs = true;
                return item;
            }));

        LeftPdInfo.BeforeStatements.AddRange(RightPdInfo.BeforeStatements);
        LeftPdInfo.AfterStatements.AddRange(RightPdInfo.AfterStatements);

        // BuildJoin resolves both key paths through LeftPdInfo, so it runs after the right side's
        // elements have been merged in.
        var subjoin = BuildJoin(rightAlias, JoinItemData.LeftKeyPaths, LeftPdInfo);
        var query = LeftPdInfo.BuildMutableQuery(ChainItem, PrecedingSource.Name, true);

        if (RightPdInfo.CurrentQuery.Where.DynamicParamActions != null)
        {
            LeftPdInfo.CurrentQuery.Where.AddRangeDynamicAction(RightPdInfo.CurrentQuery.Where.DynamicParamActions);
        }

        // PushdownDynamicParametersList.Concat appends the right side's dynamic parameters in place.
        LeftPdInfo.DynamicParametersInfo?.Concat(RightPdInfo?.DynamicParametersInfo);

        query.From.Table = alias;
        query.AddJoin(subjoin);

        LeftPdInfo.SetQuery(query, ChainItem.Name, PushdownQueryStatus.Mutable, null);

        // Incoming maps are cloned before ResetFlow removes both pushed actions; the clones are
        // re-added under the survivor's name.
        var maps = GetIncomingMapsClone(PushedLeft.Name);

        ResetFlow(PushedRight.Name, PushedLeft, maps);

        return true;
    }

    /// <summary>
    /// Mirrors JoinIntoLeftAction with the right info as survivor; FROM still holds LEFT_ and
    /// RIGHT_ is still the joined table.
    /// </summary>
    private bool JoinIntoRightAction()
    {
        var alias = new SqlDerivedTable(RightPdInfo.CurrentQuery, RightAlias);
        var leftAlias = new SqlDerivedTable(LeftPdInfo.CurrentQuery, LeftAlias);

        RightPdInfo.Elements.ForEach(item => item.IsJoinRhs = true);

        RightPdInfo.Elements.AddRange(
            LeftPdInfo.Elements.Select(item =>
            {
                item.IsJoinRhs = false;
                return item;
            }));

        RightPdInfo.BeforeStatements.AddRange(LeftPdInfo.BeforeStatements);
        RightPdInfo.AfterStatements.AddRange(LeftPdInfo.AfterStatements);

        var subjoin = BuildJoin(alias, JoinItemData.RightKeyPaths, RightPdInfo);
        var query = RightPdInfo.BuildMutableQuery(ChainItem, PrecedingSource.Name, true);

        if (LeftPdInfo.CurrentQuery.Where.DynamicParamActions != null)
        {
            RightPdInfo.CurrentQuery.Where.AddRangeDynamicAction(LeftPdInfo.CurrentQuery.Where.DynamicParamActions);
        }

        RightPdInfo.DynamicParametersInfo?.Concat(LeftPdInfo?.DynamicParametersInfo);

        query.From.Table = leftAlias;
        query.AddJoin(subjoin);

        RightPdInfo.SetQuery(query, ChainItem.Name, PushdownQueryStatus.Mutable, null);

        var maps = GetIncomingMapsClone(PushedRight.Name);

        ResetFlow(PushedLeft.Name, PushedRight, maps);

        return true;
    }

    /// <summary>
    /// Removes both pushed actions, puts the survivor in the join item's place, then points the
    /// saved incoming maps at it and adds them back.
    /// </summary>
    private void ResetFlow(string toRemove, FlowDocumentItemAction replacement,
        IEnumerable<FlowDocumentItemMap> maps)
    {
        RemoveAction(replacement.Name);
        RemoveAction(toRemove);
        ReplaceCurrentAction(replacement);

        Context.ReRouteIncompingMapping(maps, replacement.Name);

        Document.Maps.AddRange(maps);
    }

    protected override void ReplaceCurrentAction(FlowDocumentItemAction sourceAction)
    {
        TranformOutgoingMaps(CommonPushdownMethods.GetPushdownInfo(sourceAction).IsTransformation);
        base.ReplaceCurrentAction(sourceAction);
    }

    /// <summary>
    /// Only the length of paths is read; each index pairs LeftKeyPaths and RightKeyPaths, resolves
    /// both through info to column names and qualifies them LEFT_ and RIGHT_. Example: two key
    /// pairs give two SqlJoinKey entries, each LEFT_.start column = RIGHT_.start column.
    /// </summary>
    public SqlJoinEx BuildJoin(SqlDerivedTable hand, ObjectPath[] paths,
        PushdownActionInfo info)
    {
        var join = new SqlJoinEx { JoinQuery = hand, JoinType = JoinItemData.JoinType.GetSqlJoinType() };

        for (var i1 = 0; i1 < paths.Length; i1++)
        {
            var path = JoinItemData.LeftKeyPaths[i1];
            var rightPath = JoinItemData.RightKeyPaths[i1];

            var startPath = info.GetStartColumn(path.ToString(), true);
            var rightStartPath = info.GetStartColumn(rightPath.ToString(), true);

            var joinKey = new SqlJoinKey
            {
                Left = new SqlColumn { Name = startPath, TableAlias = LeftAlias },
                Right = new SqlColumn { Name = rightStartPath, TableAlias = RightAlias }
            };
            join.JoinKeys.Add(joinKey);
        }

        return join;
    }

    public bool JoinTables()
    {
        if (!IsRightMasterAction())
        {
            return JoinTableWithLeftAction();
        }

        return JoinTableWithRightAction();
    }

    /// <summary>
    /// Table path: the left info absorbs the right via Join, gets a query action, and joins its
    /// last table to the right info's last table.
    /// </summary>
    private bool JoinTableWithLeftAction()
    {
        LeftPdInfo.Join(RightPdInfo);
        LeftPdInfo.BuildQueryAction(PushedLeft, CommonPushdownMethods.GetDbInfo(LeftAction));

        LeftPdInfo.CurrentQuery.AddJoin(CreateJoin(switched: false, LeftPdInfo, RightPdInfo));

        // The left info's last table and alias are updated only after CreateJoin has read its own
        // last table.
        LeftPdInfo.LastTableInfo = RightPdInfo.LastTableInfo;
        LeftPdInfo.LastTableAlias = RightAction.Name;

        var sqlCodeGen = CommonPushdownMethods.GetDbInfo(LeftAction)
            .CreateSqlCodeGenerator(LeftPdInfo.CurrentQuery);

        sqlCodeGen.GenerateSql();

        Context.RerouteOutgoingMapsForThruTransformation(ChainItem);
        RerouteMaps(RightPdInfo.Name, LeftPdInfo.Name);

        RemoveAction(PushedRight.Name);
        RemoveAction(ChainItem.Name);

        return true;
    }

    /// <summary>
    /// Incoming maps move between sides only when both sides are transformations.
    /// </summary>
    private void RerouteMaps(string from, string to)
    {
        if (LeftPdInfo.IsTransformation && RightPdInfo.IsTransformation)
        {
            Context.ReRouteIncompingMap(from, to);
        }
    }

    /// <summary>
    /// Example: left not a transformation and right one gives true; if both are transformations,
    /// true only when the left has no LastTableAlias and the right has one. Otherwise the left
    /// survives.
    /// </summary>
    private bool IsRightMasterAction()
    {
        return (LeftPdInfo.IsTransformation == false && RightPdInfo.IsTransformation) ||
               (LeftPdInfo.LastTableAlias == null && RightPdInfo.LastTableAlias != null);
    }

    /// <summary>
    /// Evaluated in JoinTableWithRightAction after that method has set the right info's
    /// LastTableAlias.
    /// </summary>
    private bool SwitchJoin =>
        LeftPdInfo.LastTableAlias == null &&
        RightPdInfo.LastTableAlias != null;

    private bool JoinTableWithRightAction()
    {
        RightPdInfo.Join(LeftPdInfo);
        RightPdInfo.BuildQueryAction(PushedRight, CommonPushdownMethods.GetDbInfo(RightAction));

        RightPdInfo.LastTableAlias = LeftAction.Name;

        // The join reads the right side's table before it is replaced by the left one.
        RightPdInfo.CurrentQuery.AddJoin(CreateJoin(SwitchJoin, RightPdInfo, LeftPdInfo));

        RightPdInfo.LastTableInfo = LeftPdInfo.LastTableInfo;

        var sqlCodeGen = CommonPushdownMethods.GetDbInfo(RightAction)
            .CreateSqlCodeGenerator(RightPdInfo.CurrentQuery);

        sqlCodeGen.GenerateSql();

        Context.RerouteOutgoingMapsForThruTransformation(ChainItem);
        RerouteMaps(LeftPdInfo.Name, RightPdInfo.Name);

        RemoveAction(PushedLeft.Name);
        RemoveAction(ChainItem.Name);

        return true;
    }

    /// <summary>
    /// Key expressions for both paths are resolved through leftPdInfo; the joined table is aliased
    /// by rightPdInfo's SourceItemName.
    /// </summary>
    protected SqlJoinSimple CreateJoin(bool switched, PushdownActionInfo leftPdInfo, PushdownActionInfo rightPdInfo)
    {
        var info = leftPdInfo.LastTableInfo;

        var join = new SqlJoinSimple
        {
            Table = new SqlTable(info) { Database = leftPdInfo.DbInfo.Database },
            JoinTable = new SqlTable(rightPdInfo.LastTableInfo)
            { Alias = rightPdInfo.SourceItemName, Database = rightPdInfo.DbInfo.Database },
            JoinType = JoinItemData.JoinType.GetSqlJoinType()
        };

        // Falls back to this processor's database when the right info has none.
        join.JoinTable.Database ??= DbInfo.Database;
        join.JoinTable.AddHints("NOLOCK");

        SwitchOuterJoinsIfApplicable(switched, join);

        for (var i1 = 0; i1 < JoinItemData.LeftKeyPaths.Length; i1++)
        {
            var path = JoinItemData.LeftKeyPaths[i1];
            var rightPath = JoinItemData.RightKeyPaths[i1];

            var startPath = leftPdInfo.GetStartExpression(path.ToString());
            var rightStartPath = leftPdInfo.GetStartExpression(rightPath.ToString());

            var joinKey = new SqlJoinKey { Left = startPath, Right = rightStartPath };
            join.JoinKeys.Add(joinKey);
        }

        return join;
    }

    /// <summary>
    /// Swaps outer join direction to match the reversed table order: LeftOuter becomes RightOuter
    /// and the reverse; all other types are kept.
    /// </summary>
    private static void SwitchOuterJoinsIfApplicable(bool switched, SqlJoinSimple join)
    {
        if (!switched)
        {
            return;
        }

        join.JoinType = join.JoinType switch
        {
            SqlJoinType.LeftOuter => SqlJoinType.RightOuter,
            SqlJoinType.RightOuter => SqlJoinType.LeftOuter,
            _ => join.JoinType
        };
    }
}
