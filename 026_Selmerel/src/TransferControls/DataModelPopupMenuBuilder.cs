/*
 * Internal contract that builds a popup menu for a given flow action.
 */
using Selmerel.IDE;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    internal interface DataModelPopupMenuBuilder
    {
        PopupMenuBase GetPopupMenu(FlowDocumentItemAction action);
    }
}
