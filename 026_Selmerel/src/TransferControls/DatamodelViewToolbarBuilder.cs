/*
 * Builds the context menu for a data-model view tab, with rename and then remove-view entries.
 */
using Selmerel.UserInterface.Factory;
using Selmerel.IDE;

namespace Selmerel.TransferControls;

public class DatamodelViewToolbarBuilder : ToolBarBuilderBase
{
    public PopupMenuBase BuildViewContextMenu()
    {
        var popupMenu = PopupMenuBase.CreateInstance("DataModelViewTabPopupMenu", IdeManager);
        AddPopupMenuLink(popupMenu.CommandLinks, new DataModelRenameView());
        AddPopupMenuLink(popupMenu.CommandLinks, new DataModelRemoveView());

        return popupMenu;
    }
}
