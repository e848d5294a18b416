/*
 * Registers the query editor's parts with the IDE when the module is constructed. It adds commands
 * found by reflection, dockable windows for the data source browser and SQL snippets, document
 * window types, bar manager modes, popup menus, the file-new entries and a file MRU tag. Each step
 * adds to collections inherited from IdeModuleBase. AddCommandsToNewMenuItem looks up
 * "File.NewObjectExpander" in the bar manager, so that command must already be registered when
 * this constructor runs.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    public partial class QueryModule : IdeModuleBase
    {
        public QueryModule()
        {
            AddCommands();
            AddDockableWindows();
            AddDocumentWindows();
            AddToolbars();
            AddBarManagerModes();
            AddPopupMenus();
            AddCommandsToNewMenuItem();
            AddFileMruTags();
        }

        private void AddFileMruTags()
        {
            // Registers an MRU tag for text files under the localized Files caption, using
            // "&Files" as the menu text.
            AddMruTag(new FileMruInfo(Localizable.Mru.Files, "TextFile", "&Files"));
        }

        private void AddCommandsToNewMenuItem()
        {
            var fileNewGroupItem = (ISelmerelBarExpanderButtonCommand)IdeManager.Instance.BarManager.Commands["File.NewObjectExpander"];
            var builder = new StandardToolbarBuilder();
            fileNewGroupItem.CommandLinks.Add(builder.GetFileNewCommands().CreateCommandLink());
        }

        private void AddCommands()
        {
            CommandList commands = new CommandList();
            // CommandList creates commands from the executing assembly for each of the two base
            // types; the combined list is then added to the module's Commands.
            commands.InstantiateCommands(System.Reflection.Assembly.GetExecutingAssembly(), typeof(EditorCommandBaseWPF));
            commands.InstantiateCommands(System.Reflection.Assembly.GetExecutingAssembly(), typeof(XmlEditorCommandBase));
            Commands.AddRange(commands);
        }

        private void AddDocumentWindows()
        {
            // The query editor window handles SQL and AQL files and takes the SqlFile prefix for
            // new file names; the other three window types are registered with no file types.
            DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowQueryEditorWPF), new[] { FileType.SQLFile, FileType.AQLFile }, Localizable.DocDesc.SqlFile.NewFilePrefix));
            DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowGeneralEditorWPF)));
            DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowXmlEditorWPF)));
            DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowTableStructureWPF)));
        }

        private void AddToolbars()
        {
            
        }

        private void AddDockableWindows()
        {
            // Both windows dock on the left and share the "Database" group and submenu; the
            // shortcuts are Ctrl+Alt+U and Ctrl+Alt+S.
            DockableWindows.Add(new DockableWindowProperties("DataSourceBrowser", Localizable.DockWin.DataSourceBrowser, DockPosition.Left, typeof(DataSourceBrowserControlWPF), AKeys.Control | AKeys.Alt | AKeys.U)
            { GroupName = "Database", SubMenuName = Localizable.DockWin.DataSourceGroup });
            DockableWindows.Add(new DockableWindowProperties("SqlSnippets", Localizable.DockWin.SqlSnippets, DockPosition.Left, typeof(SnippetTreeContainerWPF), AKeys.Control | AKeys.Alt | AKeys.S)
            { GroupName = "Database", SubMenuName = Localizable.DockWin.DataSourceGroup });
        }

        public void AddBarManagerModes()
        {
            // Adds three bar manager mode names: query editor, table schema viewer and table data
            // viewer.
            BarManagerModes.AddRange(new []
            {
                "QueryEditor",
                "TableSchemaViewer",
                "TableDataViewer",
            });
        }

        public void AddPopupMenus()
        {
            QueryEditorPopupMenuBuilder queryEditorPopupMenuBuilder = new QueryEditorPopupMenuBuilder();
            // Every menu returned by BuildAll is added to the module's PopupMenus.
            PopupMenus.AddRange(queryEditorPopupMenuBuilder.BuildAll());
        }
    }
}
