/*
 * Sends each incoming record to one or more outbound slots of the router's outbound record.
 * OnInitialize builds an expression for each active, non-default condition and stores it at its
 * condition's index. Process runs these expressions against the mapped input and places the record
 * under the meta of each matching slot. It stops after the first match when
 * ReturnOnlyFirstMatchedCondition is set, and uses the slot just past the last condition when
 * nothing matches.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer.Dataflow
{
    class RouterProcessor : ExpressionListSetProcessor
    {
        private ExpressionTransformation[] Expressions;
        private int DefaultIndex = -1;

        public RouterProcessor(DataflowRuntimeContext context, DataflowItemDataRoute router)
        : base(context, router)
        {
            Context = context;
            Router = router;
        }

        private DataflowItemDataRoute Router { get; }

        public override void Process(IDataflowTask task)
        {
            var router = GetRouterRecord(task.Mapped);
            RaiseTaskCompleted(router, false);
        }

        private RecordObject GetRouterRecord(RecordObject obj)
        {
            var mapped = (RecordObject)obj.GetReferenced(0);
            mapped.Meta = Router.Layout.Meta; //it is possible this is a pass-thru and is not the Input node
            mapped = Processor.Process(mapped);

            var interpreter = Router.CreateRuntimeInterpreter(Context, mapped);

            var outbound = Context.GetFromCacheOrCreate(Router.OutboundMeta);

            // Index 0 reuses the mapped record itself; every other match takes a record from the
            // context cache for mapped, so one input can fill several slots.
            foreach (var index in GetMatchingIndex(interpreter))
            {
                var child = index == 0
                    ? mapped
                    : Context.GetFromCacheOrCreate(mapped);
                child.Meta = (MetaObject) Router.OutboundMeta.Referenced[index];
                if (child.HasErrors)
                {
                    outbound.DescendentsHaveErrors = true;
                }
                outbound.SetReferenced(child,index);
            }

            return outbound;
        }

        private IEnumerable<int> GetMatchingIndex(RuntimeInterpreter interpreter)
        {
            var found = false;
            for (var i=0;i<Expressions.Length;i++)
            {
                // The index and IsActive checks come first because Expressions holds null at the
                // default and inactive positions, and && stops before Run is reached.
                if (i != DefaultIndex
                && Router.Conditions[i].IsActive
                && Expressions[i].Run(interpreter) is true)
                {
                    found = true;
                    yield return i;
                    if (Router.ReturnOnlyFirstMatchedCondition)
                        break;
                }
            }

            // Expressions.Length equals Conditions.Count, which is the position of the trailing
            // Default meta when every condition description yields a valid name; with conditions
            // [A, B] and no match, this yields 2.
            if (!found)
                yield return Expressions.Length;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // Only the first initialization builds the expressions; later calls keep the array and
            // DefaultIndex as they are.
            if (EverInitialized)
                return;

            var interpreter = Router.CreateInterpreter(Context);

            Expressions = new ExpressionTransformation[Router.Conditions.Count];

            for (var i=0;i<Router.Conditions.Count;i++)
            {
                var condition = Router.Conditions[i];

                if (condition.IsDefault)
                {
                    DefaultIndex = i;
                    continue;
                }

                if (!condition.IsActive)
                    continue;

                var expr = new ExpressionTransformation(condition.Description, condition.ExpressionText, Context);
                expr.Initialize(interpreter);
                Expressions[i] = expr;
            }
        }
    }
}
