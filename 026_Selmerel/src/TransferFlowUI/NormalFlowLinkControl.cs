/*
 * Extends the context menu of a normal flow link with a command that changes the link's type.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.TransferControls;
using Selmerel.Transfer;
using System.Collections.Generic;

namespace Selmerel.TransferFlowUI;

public class NormalFlowLinkControl : FlowLinkControl
{
    public NormalFlowLinkControl()
    {
    }

    public override List<ICommand> GetContextSpecificCommands()
    {
        List<ICommand> obj = base.GetContextSpecificCommands();
        FlowLinkCommandChangeLinkType flowLinkCommandChangeLinkType = new FlowLinkCommandChangeLinkType();
        // The base commands come first, followed by one change-type command whose sub-items offer
        // exactly Normal, ErrorSink and Unconditional.
        flowLinkCommandChangeLinkType.SubCommands.Add(new FlowLinkCommandChangeLinkTypeItem(FlowDocumentLinkType.Normal));
        flowLinkCommandChangeLinkType.SubCommands.Add(new FlowLinkCommandChangeLinkTypeItem(FlowDocumentLinkType.ErrorSink));
        flowLinkCommandChangeLinkType.SubCommands.Add(new FlowLinkCommandChangeLinkTypeItem(FlowDocumentLinkType.Unconditional));
        obj.Add(flowLinkCommandChangeLinkType);
        return obj;
    }

    private void Path_OnMouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
        // A right-button press on the path is handled through the right-button-up logic.
        OnMouseRightButtonUp(e);
    }
}
