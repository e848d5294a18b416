/*
 * Stands in for actions with no pushdown support: pushdown is always refused and fails, and the
 * constructor records a message naming the action's template.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

internal class PushdownProcessorNull : PushdownActionProcessorBase
{
    public PushdownProcessorNull(DataflowChainItemBase chainItem, PushdownContext context, bool isDetached)
        : base(chainItem, context, isDetached)
    {
        AddMessage(chainItem);
    }

    public override bool CanPushdown => false;

    private void AddMessage(DataflowChainItemBase chainItem)
    {
        Messages.Add(string.Format(Localizable.Messages.PushdownOfP0IsNotSupported.Text, chainItem.Action.ActionTemplateName));
    }

    protected override bool Pushdown()
    {
        return false;
    }
}
