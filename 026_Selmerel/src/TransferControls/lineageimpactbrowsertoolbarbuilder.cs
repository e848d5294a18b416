/*
 * A toolbar builder that creates a popup menu for the lineage impact browser. It registers the
 * menu with the IDE's bar manager before returning it.
 */
using System;
using System.Windows;
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.UserInterface;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.WPFWrappers.Collections;
using Selmerel.WindowsControlsWPF;
using Selmerel.UserInterface.WPFWrappers.BarControls;

namespace Selmerel.TransferControls
{
    public class LineageImpactBrowserToolbarBuilder : ToolBarBuilderBase
    {
        public PopupMenuBase BuildLineageImpactBrowserItemMenu(string itemName)
        {
            var manager = IdeManager.BarManager;
            // The popup is added to the bar manager's PopupMenus before it is returned, so each
            // call adds one more entry to that collection.
            PopupMenuBase popup = PopupMenuBase.CreateInstance("DatamodelBrowserEntityPopupMenu", IdeManager);
            manager.PopupMenus.Add(popup);
            return popup;
        }

        private void AddItemPopupLink(ISelmerelBarCommandLinkCollection links, Type type, string itemName, bool beginGroup = false)
        {
            
        }
    }
}
