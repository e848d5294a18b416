/*
 * Fills the data-model browser toolbar. BuildBrowserToolBar assigns the IDE bar manager to the
 * toolbar and adds six links in a fixed order: three grouping commands, then expand all (starting
 * a group), collapse all, and entity delete (starting another group). Each link comes from
 * CreateBrowserLink, which creates the command class by reflection and binds it to the control
 * given to the constructor. The parameterless constructor leaves _Control null, so links built by
 * such an instance carry a null context control. The AddPopupLink overloads add a popup-menu link
 * with an optional group separator, and CreateCommand creates a command from its type.
 */
using System;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    public class DatamodelBrowserToolbarBuilder : ToolBarBuilderBase
    {
        // WPF-specific fields
        private readonly ModelBrowserBaseControlWPF _Control;
        /// <summary>
        /// _Sync is declared but never assigned.
        /// </summary>
        private readonly DataModelSyncSetting _Sync;

        public DatamodelBrowserToolbarBuilder()
        {
        }

        public DatamodelBrowserToolbarBuilder(ModelBrowserBaseControlWPF control)
        {
            _Control = control;
        }

        private void AddPopupLink(ISelmerelBarCommandLinkCollection commandLinks, Type commandClass, bool beginAGroup = false)
        {
            // The instance overload builds its link from a command type; the static overload below
            // builds it from a command instance.
            var link = MakePopupMenuLink(commandClass);
            link.BeginAGroup = beginAGroup;
            commandLinks.Add(link);
        }

        protected static void AddPopupLink(ISelmerelBarCommandLinkCollection commandLinks, ICommand commandClass, bool beginAGroup)
        {
            var link = MakePopupMenuLink(commandClass);
            link.BeginAGroup = beginAGroup;
            commandLinks.Add(link);
        }

        /// <summary>
        /// Creates a toolbar link for a browser command bound to the browser control.
        /// </summary>
        /// <param name="commandClass"></param>
        /// <param name="barManager"></param>
        /// <param name="isGroup"></param>
        protected virtual ISelmerelBarCommandLink CreateBrowserLink(Type commandClass, ISelmerelBarManager barManager, bool isGroup = false)
        {
            // commandClass must have a public parameterless constructor and derive from
            // DataModelBrowserCommandBase; otherwise CreateInstance or the cast throws.
            var command = (DataModelBrowserCommandBase)Activator.CreateInstance(commandClass);
            command.ContextControl = _Control;
            var link = MakePopupMenuLink(command, barManager);
            // isGroup starts a new group at this link, as done for expand all and entity delete.
            link.BeginAGroup = isGroup;
            return link;
        }

        public virtual void BuildBrowserToolBar(ISelmerelToolBar toolBar)
        {
            // The IDE-wide bar manager is assigned to the toolbar first and is also passed to
            // every link.
            var barManager = toolBar.BarManager = IdeManager.BarManager;

            toolBar.CommandLinks.Add(CreateBrowserLink(typeof(DataModelBrowserGroupByAlphabetical), barManager));
            toolBar.CommandLinks.Add(CreateBrowserLink(typeof(DataModelBrowserGroupByType), barManager));
            toolBar.CommandLinks.Add(CreateBrowserLink(typeof(DataModelBrowserGroupBySchema), barManager));
            toolBar.CommandLinks.Add(CreateBrowserLink(typeof(DataModelBrowserExpandAll), barManager, true));
            toolBar.CommandLinks.Add(CreateBrowserLink(typeof(DataModelBrowserCollapseAll), barManager));
            toolBar.CommandLinks.Add(CreateBrowserLink(typeof(DataModelBrowserToolbarEntityDelete), barManager, true));

            toolBar.BarManager = barManager;
        }

        public CommandBaseWPF CreateCommand(Type commandClass)
        {
            // The cast throws InvalidCastException when commandClass does not derive from
            // CommandBaseWPF.
            return (CommandBaseWPF)Activator.CreateInstance(commandClass);
        }
    }
}
