/*
 * Chooses the pushdown processor for a chain item from the exact template name of its action, and
 * creates a new processor on each call. PushdownDataflowBuilder uses the result both to test
 * eligibility through CanPushdown and to run the pushdown itself. Only some processor types
 * receive the detached flag, and the others are built from the chain item and context alone.
 */
namespace Selmerel.Transfer
{
    internal static class PushdownProcFactory
    {
        /// <summary>
        /// The calls in PushdownDataflowBuilder omit isDetached, so there it is always false.
        /// </summary>
        public static PushdownActionProcessorBase Create(DataflowChainItemBase chainItem, PushdownContext context, bool isDetached = false)
        {
            PushdownActionProcessorBase proc;
            // Matching is an ordinal, case-sensitive string comparison, so a template name that
            // differs only in case falls to the default branch.
            switch (chainItem.Action.ActionTemplateName)
            {
                case @"Join":
                    proc = new PushdownProcessorJoin(chainItem, context);
                    break;

                case @"Filter":
                    proc = new PushdownProcessorFilter(chainItem, context);
                    break;

                case @"Sort":
                    proc = new PushdownProcessorSort(chainItem, context);
                    break;

                case @"Union":
                    proc = new PushdownProcessorUnion(chainItem, context);
                    break;

                case @"Aggregate":
                    proc = new PushdownProcessorAggregate(chainItem, context);
                    break;

                case @"Distinct":
                    proc = new PushdownProcessorDistinct(chainItem, context);
                    break;

                case @"Expression":
                    proc = new PushdownProcessorExpression(chainItem, context, isDetached);
                    break;

                case @"DBLookup":
                    proc = new PushdownProcessorTableLookup(chainItem, context, isDetached);
                    break;

                case @"ListLookup":
                    proc = new PushdownProcessorListLookup(chainItem, context, isDetached);
                    break;

                case @"Function":
                    proc = new PushdownProcessorFunction(chainItem, context, isDetached);
                    break;

                case @"SQLLookup2":
                    proc = new PushdownProcessorSqlLookup2(chainItem, context, isDetached);
                    break;

                // The Diff template is handled by the sync processor, not by a processor named
                // after it.
                case @"Diff":
                    proc = new PushdownProcessorSync(chainItem, context);
                    break;

                case @"SCD":
                    proc = new PushdownProcessorScd(chainItem, context);
                    break;

                case @"DvLoad":
                    proc = new PushdownProcessorDvLoad(chainItem, context);
                    break;

                case @"DatabaseDest":
                    proc = new PushdownProcessorDbDest(chainItem, context);
                    break;

                case @"Passthru":
                    proc = new PushdownProcessorPassthru(chainItem, context);
                    break;

                case @"SubflowOutput":
                    proc = new PushdownProcessorSubflowOutput(chainItem, context);
                    break;

                case @"SeqGenerator":
                    proc = new PushdownProcessorSequenceGenerator(chainItem, context, isDetached);
                    break;

                // DBLookup2 gets the dimension lookup processor, while plain DBLookup above gets
                // the table lookup processor.
                case @"DBLookup2":
                    proc = new PushdownProcessorDimLookup(chainItem, context, isDetached);
                    break;

                case @"SubflowInput":
                    proc = new PushdownProcessorSubflowInput(chainItem, context);
                    break;

                case @"Route":
                    proc = new PushdownProcessorRoute(chainItem, context);
                    break;

                case @"Switch":
                    proc = new PushdownProcessorSwitchCase(chainItem, context, isDetached);
                    break;

                case @"StagingTable":
                    proc = new PushdownProcessorStagingTable(chainItem, context);
                    break;

                case @"ApplyQueryParams":
                    proc = new PushdownProcessorApplyQueryParams(chainItem, context);
                    break;

                // Any template name not listed yields PushdownProcessorNull rather than an
                // exception, so every action still gets a processor object. Whether that object
                // can push down is left to its own CanPushdown.
                default:
                    proc = new PushdownProcessorNull(chainItem, context, isDetached);

                    break;
            }

            return proc;
        }
    }
}
