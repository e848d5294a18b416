/*
 * Builds the context menu for the ATL editor once, when the object is constructed. The constructor
 * creates a named popup menu, then adds snippet submenus for three categories, then adds a fixed
 * list of command links. Both later steps read the shared AtlEditorPopUpMenu property and return
 * early when it is null, so the creation step has to run first. Callers get the finished menu from
 * GetAtlEditorPopUpMenu. MenuProperties carries the parent link collection, caption, image and
 * snippet item type that the per-category step receives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.TransferFlowUI.Atl.Toolbar;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    /// <summary>
    /// Contains methods and properties of the ATL popup Menu.
    /// </summary>
    public class AtlEditorPopupMenu : ToolBarBuilderBase
    {

        /// <summary>
        /// Name given to CreatePopupMenu for this menu.
        /// </summary>
        private const string MenuName = "AtlEditorPopupMenu";

        public AtlEditorPopupMenu()
        {
            BuildAtlEditorPopUpMenu();
        }

        /// <summary>
        /// Gets or sets the ATL editor pop-up <see cref="PopupMenuBase"/>
        /// </summary>
        private PopupMenuBase AtlEditorPopUpMenu { get; set; }

        /// <summary>
        /// Command types in the order their links are added; stays null when the popup menu was not
        /// created.
        /// </summary>
        private IEnumerable<Type> CommandList { get; set; }


        /// <summary>
        /// A collection of methods used to build the ATL popup menu.
        /// </summary>
        private void BuildAtlEditorPopUpMenu()
        {
            InitializeAtlEditorMenu();
            BuildSnippetPopUpMenu();
            BuildCommandList();
        }

        /// <summary>
        /// Builds a list of commands for the ATL editor pop-up menu.
        /// </summary>
        private void BuildCommandList()
        {
            if (AtlEditorPopUpMenu == null)
                return;

            // Links appear in this order: execute query, undo, redo, cut, copy, paste, select all,
            // find and replace, then the comment command.
            CommandList = new List<Type>
            {
                typeof(AtlEditorToolbarCommandExecuteQuery),
                typeof(StandardCommandEditUndo),
                typeof(StandardCommandEditRedo),
                typeof(CommandEditCut),
                typeof(CommandEditCopy),
                typeof(StandardCommandEditPaste),
                typeof(CommandEditSelectAll),
                typeof(StandardCommandEditFindReplace),
                typeof(AtlEditorComment),
            };

            // Adds one popup link per type to the menu's link collection, in list order.
            CommandList.ForEach(commandType => AddPopupMenuLink(AtlEditorPopUpMenu.CommandLinks, commandType));

            AddSeparator();
            return;

            void AddSeparator()
            {
                // ToArray takes a snapshot of the links before the search; when no link matches,
                // the method returns and no link is marked as starting a group.
                var link = AtlEditorPopUpMenu.CommandLinks.ToArray().FirstOrDefault(link => link.GetType() == typeof(ISelmerelBarCommandLink));
                if (link == null)
                    return;

                link.BeginAGroup = true;
            }
        }


        /// <summary>
        /// Initializes the ATL editor pop-up menu.
        /// </summary>
        private void InitializeAtlEditorMenu()
        {
            AtlEditorPopUpMenu = CreatePopupMenu(MenuName);
        }



        /// <summary>
        /// Returns the ATL editor popup menu with all the required nested menus
        /// </summary>
        /// <returns> ATL editor pop-up <see cref="PopupMenuBase"/> </returns>
        public PopupMenuBase GetAtlEditorPopUpMenu()
        {
            return AtlEditorPopUpMenu;
        }
        
        private void BuildSnippetPopUpMenu()
        {
            if (AtlEditorPopUpMenu == null)
                return;

            var menu = AtlEditorPopUpMenu.CommandLinks;

            // Each tuple holds a localized category caption, an image key, and the snippet base
            // type whose items belong under that caption: sources, destinations and
            // transformations.
            var menus = new List<(string MenuName, string MenuImage, Type Items)>
            {
                ( Localizable.TemplateCategories.Sources, Localizable.Images.Source16, typeof(AtlReadSnippetBase) ),
                ( Localizable.TemplateCategories.Destinations, Localizable.Images.Destination16, typeof(AtlWriteSnippetBase) ),
                ( Localizable.TemplateCategories.Transformations, Localizable.Images.LineComment16, typeof(AtlTransformationSnippet) ),
            };

            menus.ForEach(((string MenuName, string MenuImage, Type Items) tuple) =>
            {
                // Each tuple goes through the string-image constructor of MenuProperties, so the
                // image key is resolved by IconManager, with the menu's own link collection as
                // parent.
                CreateAndPopulateMenu(new MenuProperties(menu, tuple.MenuName, tuple.MenuImage, tuple.Items));
            });
        }

        private void CreateAndPopulateMenu(MenuProperties menuProperties)
        {
          
        }

    }

    /// <summary>
    /// Read-only bundle describing one submenu: its parent link collection, caption, image and item
    /// type.
    /// </summary>
    public class MenuProperties
    {
        public MenuProperties(ISelmerelBarCommandLinkCollection parentMenu, string menuName, string menuImage, Type menuItemsType)
        {
            MenuItemsType = menuItemsType;
            ParentMenu = parentMenu;
            // A null caption becomes an empty string, so the property is never null.
            MenuName = menuName ?? string.Empty;
            MenuImage = IconManager.GetImage(menuImage);
        }

        public MenuProperties(ISelmerelBarCommandLinkCollection parentMenu, string menuName, ImageSource menuImage, Type menuItemsType)
        {
            MenuItemsType = menuItemsType;
            ParentMenu = parentMenu;
            MenuName = menuName ?? string.Empty;
            // A null image falls back to the Comment16 icon; the string-key constructor has no
            // such fallback and passes the key straight to IconManager.
            MenuImage = menuImage ?? IconManager.GetImage(Localizable.Images.Comment16_Image);
        }

        private Type MenuItemsType { get; }
        private ISelmerelBarCommandLinkCollection ParentMenu { get; }
        private string MenuName { get; }
        private ImageSource MenuImage { get; }
    }
}
