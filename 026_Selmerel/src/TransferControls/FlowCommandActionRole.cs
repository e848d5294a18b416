/*
 * Base for checkable commands that give the selected flow node one source action role; subclasses
 * supply Role, and all of them share the check group 'FlowActionRole'.
 */
using Selmerel.Transfer;

namespace Selmerel.TransferControls;

public abstract class FlowCommandActionRole : FlowCommandBase, ICommandDocumentSpecific
{
    public abstract FlowActionRole Role { get; }

    protected FlowCommandActionRole()
    {
        CheckGroupName = "FlowActionRole";
        IsCheckable = true;
    }

    public override bool Checked
    {
        // Checked when the selected node's current source role equals this command's Role.
        get { return SelectedFlowNode?.Item.SourceActionRole == Role; }
    }

    public override bool Enabled
    {
        get { return PopupEnabled; }
    }

    public override bool PopupEnabled
    {
        get
        {
            // Enabled only if the document allows the role, exactly one object is selected and
            // that node's item accepts the role.
            return base.PopupEnabled
                && Document.IsSourceActionRoleAllowed(Role)
                && DiagramView.Selection.Count == 1
                && SelectedFlowNode.Item != null
                && SelectedFlowNode.Item.AllowsSourceActionRole(Role);
        }
    }

    public virtual bool IsApplicable(FlowDocument document)
    {
        return document.IsSourceActionRoleAllowed(Role);
    }

    protected override void Perform()
    {
        SetSourceActionRole(Role);
    }
}
