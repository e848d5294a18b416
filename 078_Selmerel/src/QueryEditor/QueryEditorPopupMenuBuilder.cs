/*
 * Builds the query editor's right-click menus for database browser nodes, the result and query
 * panes, the logger and query messages. GetPopupMenuBase maps a menu name to one builder, and
 * BuildAll returns eleven of them at once. Each builder creates a named menu through the inherited
 * CreatePopupMenu and appends command links in display order. Some entries are gated on the
 * current license package, or on QA and experimental flags read from JaldaLinContext. Script
 * entries become nested submenus whose children are fresh copies of a registered script command,
 * one for each of four destinations, so the same command can target the clipboard, a window or a
 * file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Collections;

namespace Selmerel.QueryEditor
{
    public class QueryEditorPopupMenuBuilder : ToolBarBuilderBase
    {
        /// <summary>
        /// Materializes the eleven node and pane menus into an array, so enumerating the result
        /// more than once does not call the builders again. The logger and query-message menus are
        /// not in this set; they come only from GetPopupMenuBase or from their public builders.
        /// </summary>
        public IEnumerable<PopupMenuBase> BuildAll()
        {
            return new List<PopupMenuBase>
                       {
                           BuildDatabaseNodeMenu(),
                           BuildTableNodeMenu(),
                           BuildVirtualEntityNodeMenu(),
                           BuildServerNodeMenu(),
                           BuildColumnNodeMenu(),
                           BuildViewNodeMenu(),
                           BuildIndexNodeMenu(),
                           BuildPrimaryKeyNodeMenu(),
                           BuildForeignKeyNodeMenu(),
                           BuildResultPaneContextMenu(),
                           BuildQueryPaneContextMenu()
                       }
                       .ToArray();
        }

        /// <summary>
        /// Matching is exact and case-sensitive on the menu name. A null or unknown name falls to
        /// the default branch and yields null, so callers must check the result. Each call runs the
        /// matching builder again.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "All Cases are needed")]
        public PopupMenuBase GetPopupMenuBase(string node)
        {
            switch (node)
            {
                case "DatabaseNodeMenu":
                    return BuildDatabaseNodeMenu();
                case "TableNodeMenu":
                    return BuildTableNodeMenu();
                case "VirtualEntityNodeMenu":
                    return BuildVirtualEntityNodeMenu();
                case "ServerNodeMenu":
                    return BuildServerNodeMenu();
                case "ColumnNodeMenu":
                    return BuildColumnNodeMenu();
                case "ViewNodeMenu":
                    return BuildViewNodeMenu();
                case "IndexNodeMenu":
                    return BuildIndexNodeMenu();
                case "PrimaryKeyNodeMenu":
                    return BuildPrimaryKeyNodeMenu();
                case "ForeignKeyNodeMenu":
                    return BuildForeignKeyNodeMenu();
                case "ResultPaneContextMenu":
                    return BuildResultPaneContextMenu();
                case "QueryPaneContextMenu":
                    return BuildQueryPaneContextMenu();
                case "LoggerContextMenu":
                    return BuildLoggerContextMenu();
                case "QueryMessageContextMenu":
                    return BuildQueryMessageContextMenu();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Items appear in the order they are added. Commands are given either as a Type or as a
        /// command full name, using two forms of the inherited AddPopupMenuLink. A trailing true or
        /// false is the group flag, as beginGrop is in AddScriptCommandLink.
        /// </summary>
        PopupMenuBase BuildTableNodeMenu()
        {
            var popup = CreatePopupMenu("TableNodeMenu");

            AddPopupMenuLink(popup.CommandLinks, typeof(DbBrowserCommandDisplayTableRecords));
            AddPopupMenuLink(popup.CommandLinks, typeof(DbBrowserCommandDisplayTableSchema));

            // The copy/export submenu is added only when the license package includes the
            // DatabaseSource item; otherwise the snippet submenu follows the schema entry
            // directly.
            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("DatabaseSource"))
            {
                AddLink(popup.CommandLinks, BuildCopySubmenu().CreateCommandLink(), true);
            }

            AddLink(popup.CommandLinks, BuildSnippetSubmenu().CreateCommandLink());
            AddLink(popup.CommandLinks, BuildTableScriptSubmenu().CreateCommandLink(), true);

            // The record-insert script entry appears only in QA, debug or instrumentation mode,
            // and passes false for the group flag.
            if (JaldaLinContext.IsQaOrDebugOrInstrumentationOn)
            {
                AddScriptCommandLink(popup.CommandLinks, "QueryEditor.ScriptTableRecordInsert", false);
            }

            AddPopupMenuLink(popup.CommandLinks, "QueryEditor.TruncateTable", true);

            AddPopupMenuLink(popup.CommandLinks, "QueryEditor.DropTable");
            AddPopupMenuLink(popup.CommandLinks, "QueryEditor.RefreshBrowser", true);

            // The local lineage and impact entries need a QA or experimental package, while the
            // server-side variants below are added for every package.
            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
            {
                AddPopupMenuLink(popup.CommandLinks, typeof(DbBrowserCommandShowTableLineage), true);
                AddPopupMenuLink(popup.CommandLinks, typeof(DbBrowserCommandShowTableImpact), false);
            }

            AddPopupMenuLink(popup.CommandLinks, typeof(DbBrowserCommandShowTableLineageAtServer));
            AddPopupMenuLink(popup.CommandLinks, typeof(DbBrowserCommandShowTableImpactAtServer));

            return popup;
        }

        /// <summary>
        /// Mirrors the table menu for virtual entities but refers to commands by full name. It
        /// leaves out snippets, scripting, insert, truncate and drop, keeping display, licensed
        /// copy/export, refresh and lineage/impact.
        /// </summary>
        PopupMenuBase BuildVirtualEntityNodeMenu()
        {
            var popup = CreatePopupMenu("VirtualEntityNodeMenu");

            AddPopupMenuLink(popup.CommandLinks, "QueryEditor.DisplayTableRecords", true);
            AddPopupMenuLink(popup.CommandLinks, "QueryEditor.DisplayTableSchema");

            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("DatabaseSource"))
            {
                AddLink(popup.CommandLinks, BuildCopySubmenu().CreateCommandLink(), true);
            }

            AddPopupMenuLink(popup.CommandLinks, "QueryEditor.RefreshBrowser", true);

            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
            {
                AddPopupMenuLink(popup.CommandLinks, "QueryEditor.ShowTableLineage", true);
                AddPopupMenuLink(popup.CommandLinks, "QueryEditor.ShowTableImpact");
            }

            AddPopupMenuLink(popup.CommandLinks, typeof(DbBrowserCommandShowTableLineageAtServer));
            AddPopupMenuLink(popup.CommandLinks, typeof(DbBrowserCommandShowTableImpactAtServer));

            return popup;
        }

        /// <summary>
        /// Holds the two table export commands. Callers wrap it with CreateCommandLink, so the
        /// whole submenu occupies a single entry in the parent menu.
        /// </summary>
        ToolBarPopupButtonCommand BuildCopySubmenu()
        {
            var scripter = new ToolBarPopupButtonCommand("DbBrowser", "CopyExport")
                               {
                                   Text = Localizable.Commands.CopyExport.MenuItemText
                               };

            AddPopupMenuLink(scripter.DefaultCommandLinks, "QueryEditor.DbBrowserCommandExportTableToExcel", true);
            AddPopupMenuLink(scripter.DefaultCommandLinks, "QueryEditor.DbBrowserCommandExportTableToDelimited", false);

            return scripter;
        }

        /// <summary>
        /// Protected, unlike the other submenu builders, so a derived builder can reuse the table
        /// script submenu. Each entry goes through AddScriptCommandLink, so every item here is
        /// itself a submenu of four destinations. ScriptTableSelect passes true for the group flag,
        /// separating create/drop from the data scripts.
        /// </summary>
        protected ToolBarPopupButtonCommand BuildTableScriptSubmenu()
        {
            var scripter = new ToolBarPopupButtonCommand("DbBrowser", "TableScript")
                               {
                                   Text = Localizable.Commands.ScriptTableAs.MenuItemText
                               };

            AddScriptCommandLink(scripter.DefaultCommandLinks, "QueryEditor.ScriptTableCreate");
            AddScriptCommandLink(scripter.DefaultCommandLinks, "QueryEditor.ScriptTableDrop");
            AddScriptCommandLink(scripter.DefaultCommandLinks, "QueryEditor.ScriptTableSelect", true);
            AddScriptCommandLink(scripter.DefaultCommandLinks, "QueryEditor.ScriptTableInsert");
            AddScriptCommandLink(scripter.DefaultCommandLinks, "QueryEditor.ScriptTableUpdate");
            AddScriptCommandLink(scripter.DefaultCommandLinks, "QueryEditor.ScriptTableDelete");

            return scripter;
        }

        /// <summary>
        /// Snippet entries are plain command links rather than script entries, so they open no
        /// destination submenu.
        /// </summary>
        ToolBarPopupButtonCommand BuildSnippetSubmenu()
        {
            var scripter = new ToolBarPopupButtonCommand("DbBrowser", "TableSnippets")
                               {
                                   Text = Localizable.Commands.AddSnippetFor.MenuItemText
                               };

            AddPopupMenuLink(scripter.DefaultCommandLinks, "QueryEditor.AddInsertSnippet");
            AddPopupMenuLink(scripter.DefaultCommandLinks, "QueryEditor.AddUpdateSnippet");
            AddPopupMenuLink(scripter.DefaultCommandLinks, "QueryEditor.AddDeleteSnippet");

            return scripter;
        }

        /// <summary>
        /// Data model validation and creation need the ModuleDatamodel license item, and CRUD
        /// generation needs the Crud Flow Generation item. With neither item, the menu holds only
        /// the new query browser, the two database exports and refresh.
        /// </summary>
        PopupMenuBase BuildDatabaseNodeMenu()
        {
            var popup = CreatePopupMenu("DatabaseNodeMenu");

            AddPopupMenuLink(popup.CommandLinks, "QueryEditor.NewQueryBrowser");

            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("ModuleDatamodel"))
            {
                AddPopupMenuLink(popup.CommandLinks, "QueryEditor.DbBrowserCommandValidateData", true);
                AddPopupMenuLink(popup.CommandLinks, "QueryEditor.DbBrowserCommandCreateDataModel");
            }

            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("Crud Flow Generation"))
            {
                AddPopupMenuLink(popup.CommandLinks, "QueryEditor.DbBrowserCommandGenerateCrud", true);
            }

            AddPopupMenuLink(popup.CommandLinks, "QueryEditor.DbbrowserComamndExportDatabaseToExcel", true);
            AddPopupMenuLink(popup.CommandLinks, "QueryEditor.DbbrowserComamndExportDatabaseToDelimited");


            AddPopupMenuLink(popup.CommandLinks, "QueryEditor.RefreshBrowser", true);

            return popup;
        }
        
        /// <summary>
        /// Server nodes offer only a browser refresh.
        /// </summary>
        PopupMenuBase BuildServerNodeMenu()
        {
            var popup = CreatePopupMenu("ServerNodeMenu");

            AddPopupMenuLink(popup.CommandLinks, "QueryEditor.RefreshBrowser");

            return popup;
        }

        /// <summary>
        /// Every lineage and impact entry passes false for the group flag. The local pair needs a
        /// QA or experimental package, while the server-side pair is always added.
        /// </summary>
        PopupMenuBase BuildColumnNodeMenu()
        {
            var popup = CreatePopupMenu("ColumnNodeMenu");

            AddPopupMenuLink(popup.CommandLinks, "QueryEditor.DropColumn");

            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
            {
                AddPopupMenuLink(popup.CommandLinks, typeof(DbBrowserCommandShowLineage), false);
                AddPopupMenuLink(popup.CommandLinks, typeof(DbBrowserCommandShowImpact), false);
            }

            AddPopupMenuLink(popup.CommandLinks, typeof(DbBrowserCommandShowLineageAtServer), false);
            AddPopupMenuLink(popup.CommandLinks, typeof(DbBrowserCommandShowImpactAtServer), false);

            return popup;
        }

        /// <summary>
        /// Views reuse the table lineage and impact commands by full name, with the same
        /// QA/experimental gate as the table menu.
        /// </summary>
        PopupMenuBase BuildViewNodeMenu()
        {
            var popup = CreatePopupMenu("ViewNodeMenu");

            AddPopupMenuLink(popup.CommandLinks, "QueryEditor.DropView");

            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
            {
                AddPopupMenuLink(popup.CommandLinks, "QueryEditor.ShowTableLineage");
                AddPopupMenuLink(popup.CommandLinks, "QueryEditor.ShowTableImpact");
            }

            AddPopupMenuLink(popup.CommandLinks, typeof(DbBrowserCommandShowTableLineageAtServer));
            AddPopupMenuLink(popup.CommandLinks, typeof(DbBrowserCommandShowTableImpactAtServer));

            return popup;
        }

        /// <summary>
        /// Pairs the drop command with a script submenu whose create and drop entries each expand
        /// into destination choices.
        /// </summary>
        PopupMenuBase BuildIndexNodeMenu()
        {
            var popup = CreatePopupMenu("IndexNodeMenu");

            AddPopupMenuLink(popup.CommandLinks, "QueryEditor.DropIndex");

            AddLink(popup.CommandLinks, BuildIndexScriptSubmenu().CreateCommandLink());

            return popup;
        }

        ToolBarPopupButtonCommand BuildIndexScriptSubmenu()
        {
            var submenu = new ToolBarPopupButtonCommand("DbBrowser", "IndexScript")
                              {
                                  Text = Localizable.Commands.ScriptIndexAs.MenuItemText
                              };

            AddScriptCommandLink(submenu.DefaultCommandLinks, "QueryEditor.ScriptIndexCreate");
            AddScriptCommandLink(submenu.DefaultCommandLinks, "QueryEditor.ScriptIndexDrop");

            return submenu;
        }

        PopupMenuBase BuildPrimaryKeyNodeMenu()
        {
            var popup = CreatePopupMenu("PrimaryKeyNodeMenu");

            AddPopupMenuLink(popup.CommandLinks, "QueryEditor.DropPrimaryKey");
            AddLink(popup.CommandLinks, BuildPrimaryKeyScriptSubmenu().CreateCommandLink());

            return popup;
        }

        /// <summary>
        /// Shares the ScriptKeyAs caption with the foreign-key submenu; only the script commands
        /// inside differ.
        /// </summary>
        ToolBarPopupButtonCommand BuildPrimaryKeyScriptSubmenu()
        {
            var submenu = new ToolBarPopupButtonCommand("DbBrowser", "PrimaryKeyScript")
                              {
                                  Text = Localizable.Commands.ScriptKeyAs.MenuItemText
                              };

            AddScriptCommandLink(submenu.DefaultCommandLinks, "QueryEditor.ScriptPrimaryKeyCreate");
            AddScriptCommandLink(submenu.DefaultCommandLinks, "QueryEditor.ScriptPrimaryKeyDrop");

            return submenu;
        }

        PopupMenuBase BuildForeignKeyNodeMenu()
        {
            var popup = CreatePopupMenu("ForeignKeyNodeMenu");

            AddPopupMenuLink(popup.CommandLinks, "QueryEditor.DropForeignKey");
            AddLink(popup.CommandLinks, BuildForeignKeyScriptSubmenu().CreateCommandLink());

            return popup;
        }

        ToolBarPopupButtonCommand BuildForeignKeyScriptSubmenu()
        {
            var submenu = new ToolBarPopupButtonCommand("DbBrowser", "IndexScript")
                             {
                                 Text = Localizable.Commands.ScriptKeyAs.MenuItemText
                             };

            AddScriptCommandLink(submenu.DefaultCommandLinks, "QueryEditor.ScriptForeignKeyCreate");
            AddScriptCommandLink(submenu.DefaultCommandLinks, "QueryEditor.ScriptForeignKeyDrop");

            return submenu;
        }

        /// <summary>
        /// The result pane and logger menus are created with a name but receive no entries here.
        /// </summary>
        private PopupMenuBase BuildResultPaneContextMenu()
        {
            return CreatePopupMenu("ResultPaneContextMenu");    
        }

        public PopupMenuBase BuildLoggerContextMenu()
        {
            return CreatePopupMenu("LoggerContextMenu");
        }


        /// <summary>
        /// Reuses the Logger copy, copy-all and clear-all commands for query messages.
        /// </summary>
        public PopupMenuBase BuildQueryMessageContextMenu()
        {
            var popup = CreatePopupMenu("QueryMessageContextMenu");

            AddPopupMenuLink(popup.CommandLinks, "Logger.CopyTransferLogger");
            AddPopupMenuLink(popup.CommandLinks, "Logger.CopyAllTransferLogger");
            AddPopupMenuLink(popup.CommandLinks, "Logger.ClearAllTransferLogger");

            return popup;
        }

        /// <summary>
        /// Undo and Cut pass true for the group flag, dividing the menu into an undo/redo section
        /// and a clipboard/find section; every other entry passes false.
        /// </summary>
        private PopupMenuBase BuildQueryPaneContextMenu()
        {
            var popup = CreatePopupMenu("QueryPaneContextMenu");

            AddPopupMenuLink(popup.CommandLinks, "Edit.Undo", true);
            AddPopupMenuLink(popup.CommandLinks, "Edit.Redo", false);
            AddPopupMenuLink(popup.CommandLinks, "Edit.Cut", true);
            AddPopupMenuLink(popup.CommandLinks, "Edit.Copy", false);
            AddPopupMenuLink(popup.CommandLinks, "Edit.Paste", false);
            AddPopupMenuLink(popup.CommandLinks, "Edit.Find", false);
            AddPopupMenuLink(popup.CommandLinks, "Edit.FindReplace", false);

            return popup;
        }

        /// <summary>
        /// Adds a link for an already created command instance without a group break. The
        /// three-argument overload sets BeginAGroup on the link before adding it to the collection.
        /// </summary>
        protected void AddPopupLink(ISelmerelBarCommandLinkCollection commandLinks, ICommand commandClass)
        {
            AddPopupLink(commandLinks, commandClass, false);
        }

        void AddPopupLink(ISelmerelBarCommandLinkCollection commandLinks, ICommand commandClass, bool beginAGroup)
        {
            var link = MakePopupMenuLink(commandClass);
            link.BeginAGroup = beginAGroup;
            commandLinks.Add(link);
        }

        /// <summary>
        /// Looks the command up by full name in IdeManager.IdeCommands and casts it to
        /// DbBrowserCommandScriptBase, which throws InvalidCastException if the registered command
        /// is of another type. The command's category, name and menu text label a new submenu. That
        /// submenu gets four children in the fixed order Clipboard, NewWindow, CurrentWindow, File,
        /// and its link is then appended with the beginGrop flag.
        /// </summary>
        void AddScriptCommandLink(ISelmerelBarCommandLinkCollection commandLinks, string commandFullName, bool beginGrop = false)
        {
            var scriptCommand = (DbBrowserCommandScriptBase)IdeManager.IdeCommands[commandFullName];

            var scripter = new ToolBarPopupButtonCommand(scriptCommand.Category, scriptCommand.Name)
                               {
                                   Text = scriptCommand.MenuItemText
                               };

            AddScriptCommand(scripter, scriptCommand, ScriptDestination.Clipboard);
            AddScriptCommand(scripter, scriptCommand, ScriptDestination.NewWindow);
            AddScriptCommand(scripter, scriptCommand, ScriptDestination.CurrentWindow);
            AddScriptCommand(scripter, scriptCommand, ScriptDestination.File);

            AddLink(commandLinks, scripter.CreateCommandLink(), beginGrop);
        }

        /// <summary>
        /// Creates a fresh instance of the registered command's runtime type through Activator,
        /// which needs a public parameterless constructor. The registered instance is therefore
        /// left unchanged, and each destination gets its own command object.
        /// </summary>
        void AddScriptCommand(ToolBarPopupButtonCommand scripter, DbBrowserCommandScriptBase scriptCommand, ScriptDestination destination)
        {
            var ddlCommand = (DbBrowserCommandScriptBase)Activator.CreateInstance(scriptCommand.GetType());
            ddlCommand.Destination = destination;
            // Suffixing the enum member name keeps the four children distinct: an instance named
            // ScriptTableCreate becomes ScriptTableCreate_NewWindow for the NewWindow destination.
            ddlCommand.Name = ddlCommand.Name + "_" + destination;

            // The descriptor is replaced, so the child shows text built from the destination's
            // enum description, with a fixed English prefix, instead of the script command's own
            // caption.
            ddlCommand.Descriptor = new LocalizableCommand
            {
                MenuItemText = string.Format("To {0}", EnumProcessor.GetDescription(typeof(ScriptDestination), destination))
            };

            // Only NewWindow gets a trailing ellipsis, producing the text To, then the
            // description, then three dots.
            if (destination == ScriptDestination.NewWindow)
            {
                ddlCommand.Descriptor.MenuItemText += "...";
            }

            // Wraps the configured command in a plain button command, whose link becomes one child
            // of the destination submenu.
            var ddlButton = new ToolBarButtonCommand(ddlCommand);

            scripter.DefaultCommandLinks.Add(ddlButton.CreateCommandLink());
        }
    }
}
