/*
 * Base for IDE modules that host diagrams. Init runs a fixed sequence of virtual steps: commands,
 * dockable windows, document window types, toolbars, and popup menus. Subclasses fill in each step
 * as they need. Command setup also links the module's New command into the File menu and registers
 * its recent-files information.
 */
using System;
using System.Windows.Forms;
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.Core;
using Selmerel.IDE;
using Northwoods.Go;

namespace Selmerel.WindowsControls
{
    public abstract class DiagramModuleBase : IdeModuleBase
    {
        public override void Init()
        {
            AddCommands();
            AddDockableWindows();
            AddDocumentWindowTypes();
            AddToolbars();
            AddPopupMenus();
        }

        protected virtual void AddToolbars()
        { }

        protected virtual void AddPopupMenus()
        { }

        protected virtual void AddDocumentWindowTypes()
        { }

        protected virtual void AddDockableWindows()
        { }

        protected abstract Type CommandType { get; }

        protected virtual void AddCommands()
        {
            // A module whose CommandType is null adds no commands, and it also skips the menu
            // linking and the recent-files registration.
            if (CommandType == null)
                return;

            var cmdList = new CommandList();
            // CommandType supplies both the assembly to scan and the type argument that
            // CommandList uses when it creates the commands.
            cmdList.InstantiateCommands(CommandType.Assembly, CommandType);
            Commands.AddRange(cmdList.ToArray());
            AddCommandsToMenuItems();
        }

        protected abstract string NewCommandName { get; }
        protected abstract FileMruInfo ModuleMruInfo { get; }

        protected virtual void AddCommandsToMenuItems()
        {
            var ide = IdeManager.Instance;
            var btnNew = (ToolBarExpanderButtonCommand)ide.BarManager.Commands["File.NewObjectExpander"];
            var btnNewCmd = ide.MakeLink(NewCommandName);
            // Inserting at index 0 puts this module's New command at the top of the
            // File.NewObjectExpander list.
            btnNew.CommandLinks.Insert(0, btnNewCmd);
            AddMruTag(ModuleMruInfo);
        }
    }
}
