/*
 * Adds the passthrough's skip and top counts to the query built by its base class. A count of zero
 * leaves that clause unset, so SkipCount 10 with TopCount 0 sets only Skipn.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

[PushdownProcessor(templateName: "Passthru")]
internal class PushdownProcessorPassthru : PushdownProcessorPassthruBase
{
    public PushdownProcessorPassthru(DataflowChainItemBase chainItem, PushdownContext context)
        : base(chainItem, context)
    {
    }

    private DataflowItemDataPassthrough Passthrough2
    {
        get { return (DataflowItemDataPassthrough)ChainItem.Action.ItemData; }
    }

    protected override void AddTopAndSkip(SqlQuery query)
    {
        if (Passthrough2.SkipCount != 0)
        {
            query.Skipn = new SqlSkipN(Passthrough2.SkipCount);
        }

        if (Passthrough2.TopCount != 0)
        {
            query.Topn = new SqlTopn(Passthrough2.TopCount);
        }
    }
}
