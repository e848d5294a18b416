/*
 * Pushes an expression transformation into SQL. In a chain, the rerouted maps replace the step. In
 * detached mode, a single SQL expression is produced for the given arguments.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
    [PushdownProcessor("Expression")]
    class PushdownProcessorExpression : PushdownSingleProcessorBase
    {
        private readonly DataflowItemDataExpressionList Expressions;
        public PushdownProcessorExpression(DataflowChainItemBase chainItem, PushdownContext context, bool isDetached) : base(chainItem, context, isDetached)
        {
            Expressions = (DataflowItemDataExpressionList)ChainItem.Action.ItemData;
        }

        public override bool CanPushdown => CanPushdownExpressions(PrecedingSource, Expressions.Layout);

        protected override bool Pushdown()
        {
            if (!base.Pushdown()) return false;
            // The action is removed only after both the base pushdown and the map rerouting
            // succeed.
            if (!RerouteMaps(PrecedingSource, Expressions.Layout)) return false;

            RemoveAction(ChainItem.Name);

            return true;
        }

        protected override SqlExpression PushdownDetached(SqlExpression[] args)
        {
            IsDetached = true;

            var settings = CreateSetting(PrecedingSource, Expressions.Layout);
            var sqlExpressions = BuildSqlExpressions(settings, false);

            // Only the first collected message is reported.
            if (settings.Messages.Count > 0) throw new TransferException(settings.Messages[0]);

            // The first field marked as output is the one returned.
            var outputField = Expressions.Layout.Fields.Cast<BaseField>().FirstOrDefault(item => item.IsOutput);
            if (outputField == null) throw new TransferException(Localizable.Messages.DetachedTransformationP0DoesNotHaveAnyOutputFieldDefined.Text,Expressions.Name);

            // If the output field has no computed expression but is also an input, the argument at
            // its position among the input fields is passed through. With inputs A, B, C and
            // output B, idx reaches 1 and args[1] is returned. Otherwise the result is SQL NULL.
            if (sqlExpressions.ContainsKey(outputField.Name))
                return sqlExpressions[outputField.Name].OriginalSql;

            var idx = -1;
            foreach (var field in Expressions.Layout.Fields.Cast<BaseField>().Where(item => item.IsInput))
            {
                ++idx;
                if (field == outputField) return args[idx];
            }

            return new SqlNull();
        }
    }
}
