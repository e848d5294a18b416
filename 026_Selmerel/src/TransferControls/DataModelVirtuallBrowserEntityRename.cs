/*
 * Command that renames the currently selected node in the virtual model browser tree, under the
 * shared rename-node descriptor.
 */
using Selmerel.Localization;

namespace Selmerel.TransferControls;

public class DataModelVirtuallBrowserEntityRename : VirtualModelCommandBase

{
    public DataModelVirtuallBrowserEntityRename ()
        : base ()
    {
        Descriptor = Localizable.Commands.FlowCommandRenameNode;
    }

    protected override void Perform () => BrowserBaseControl.Tree.RenameNode();
}
