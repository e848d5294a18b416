/*
 * Pushes a filter step's condition into SQL as a WHERE clause. CanPushdown resolves the pushed
 * source and checks the layout expressions, then runs the condition through the filter's
 * interpreter; any error goes into Messages. Pushdown adds the condition to the source's current
 * query when that query is mutable. Otherwise it wraps the query in a derived table under a new
 * query that takes over the filter's name. A failed expression build returns false with its
 * messages recorded.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
    [PushdownProcessor("Filter")]
    class PushdownProcessorFilter : PushdownActionProcessorBase
    {
        private readonly DataflowItemDataFilter Filter;
        private PushdownActionInfo PdInfo;
        private FlowDocumentItemAction PushedSource;

        public PushdownProcessorFilter(DataflowChainItemBase chainItem, PushdownContext context) : base(chainItem, context, false)
        {
            Filter = chainItem.Action.ItemData as DataflowItemDataFilter;
        }

        public override bool CanPushdown
        {
            get
            {
                // The resolved source is cached here; Pushdown resolves it again on its own.
                if (PushedSource == null) PushedSource = Context.PushdownSource(PrecedingSource);

                if (!CanPushdownExpressions(PushedSource, Filter.Layout)) return false;

                var itemData = (DataflowItemDataFilter) ChainItem.Action.ItemData;
                var context = new DataflowRuntimeContext(ChainItem, null);
                var interpreter = itemData.CreateInterpreter(context);
                var error = GetExpressionPushdownError(
                    ((DataflowItemDataFilter) ChainItem.Action.ItemData).Condition.ExpressionText, interpreter);

                if (error == null) return true;

                Messages.Add(error.Message);

                return false;
            }
        }

        protected override bool Pushdown()
        {
            PushedSource = Context.PushdownSource(PrecedingSource);
            PdInfo = PushedSource.GetPushdownInfo();
            // A query that is not mutable cannot take another WHERE clause directly, so it is
            // wrapped instead.
            if (!PdInfo.IsMutableQuery) return PushdownQuery();
            return PushdownTable();
        }

        private bool PushdownTable()
        {
            RerouteMaps(PushedSource, Filter.Layout);

            var whereExpression = BuildSqlExpression(false);
            if (whereExpression == null) return false;

            PdInfo.CurrentQuery.Where.AddExpression(whereExpression);
            RemoveAction(ChainItem.Name);

            return true;
        }

        private bool PushdownQuery()
        {
            // The existing query becomes a derived table aliased by the preceding source's name,
            // and the new query selects from it.
            var queryAlias = new SqlDerivedTable(PushedSource.GetPushdownInfo().CurrentQuery, PrecedingSource.Name);
            // Column aliases are used here because the condition refers to the derived table's
            // columns, while the mutable-table path passes false.
            var whereExpression = BuildSqlExpression(true);
            if (whereExpression == null) return false;

            var query = PdInfo.BuildMutableQuery(ChainItem, PrecedingSource.Name, true);
            query.From.Table = queryAlias;
            query.Where.AddExpression(whereExpression);

            // The source action is renamed to the filter's name and takes the filter's place, so
            // later steps that refer to the filter reach the new query.
            RemoveAction(PushedSource.Name);
            PdInfo.SetQuery(query, ChainItem.Name, PushdownQueryStatus.Mutable);
            PushedSource.Name = ChainItem.Name;
            ReplaceCurrentAction(PushedSource);

            return true;
        }

        private SqlExpression BuildSqlExpression(bool useColumnAliases)
        {
            var instruction = (DataflowItemDataFilter) ChainItem.Action.ItemData;

            try
            {
                var settings = CreateSetting(PushedSource, Filter.Layout);
                var sqlExpression =
                    BuildSqlExpression(settings, instruction.Condition.ExpressionText, useColumnAliases, true);

                if (settings.Messages.Count == 0) return sqlExpression;

                Messages.AddRange(settings.Messages);

                return null;
            }
            catch (System.Exception ex)
            {
                Messages.Add(ex.Message);
                return null;
            }
        }
    }
}
