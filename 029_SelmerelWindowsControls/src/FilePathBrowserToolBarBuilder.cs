/*
 * Fills the file path browser's two toolbars and builds its two right-click menus from command
 * objects bound to the browser control or the list control. The toolbar builders append links in
 * order and then attach the IDE bar manager to the toolbar. The menu builders create a popup under
 * the "FileBrowser" name and register it in the bar manager's PopupMenus collection before
 * returning it. The upload entry is the one composite item: a split button whose default command
 * and dropdown share one upload command.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.FileBrowser;

namespace Selmerel.WindowsControls
{
    public class FilePathBrowserToolBarBuilder : ToolBarBuilderBase
    {
        /// <summary>
        /// The left side holds the pane toggle, add-connection and tree refresh links. The bar
        /// manager is read first but is only assigned to the toolbar after all links are added.
        /// </summary>
        public void BuildLeftToolbar(ISelmerelToolBar toolBar, IFilePathBrowserControl control)
        {
            var manager = IdeManager.BarManager;
            AddLink(toolBar.CommandLinks, new FilePathBrowserControlCommandToggleRightPane(control));
            AddLink(toolBar.CommandLinks, new FilePathBrowserControlCommandAddConnection(control));
            AddLink(toolBar.CommandLinks, new FilePathBrowserControlCommandRefreshTree(control));

            toolBar.BarManager = manager;

        }

        public void BuildRightToolbar(ISelmerelToolBar toolbar, IFilePathBrowserControl control)
        {
            var manager = IdeManager.BarManager;
            AddLink( toolbar.CommandLinks, new FilePathBrowserControlCommandBack(control));
            AddLink( toolbar.CommandLinks, new FilePathBrowserControlCommandForward(control));
            AddLink( toolbar.CommandLinks, new FilePathBrowserControlCommandCreateFolder(control));

            // The split button builds its own link through CreateCommandLink. That link is added
            // straight to the collection, between Create Folder and Download.
            toolbar.CommandLinks.Add(BuildUploadCommand(control).CreateCommandLink());

            AddLink(toolbar.CommandLinks, new FilePathBrowserControlCommandDownload(control));
            AddLink(toolbar.CommandLinks, new FilePathBrowserControlCommandRefresh(control));

            // The label command takes no control. Its link is added before the icon-size link, so
            // it comes just ahead of the size setting in the collection.
            var iconSizeCommand = new FilePathBrowserControlCommandIconSize(control);
            var listViewLabelCommand = new FilePathBrowserControlCommandListViewLabel();
            AddLink(toolbar.CommandLinks, listViewLabelCommand.CreateCommandLink());
            AddLink(toolbar.CommandLinks, iconSizeCommand.CreateCommandLink());

            toolbar.BarManager = manager;
        }

        private ToolBarSplitButtonCommand BuildUploadCommand(IFilePathBrowserControl control)
        {
            var fileUploadCommand = new FilePathBrowserControlCommandUpload(control);
            // fileUploadCommand is given to the split button and is also added as the first
            // dropdown entry, so both hold the same instance. Folder upload is the second dropdown
            // entry.
            var splitButtonCommand = new ToolBarSplitButtonCommand(fileUploadCommand)
            {
                Image = IconManager.GetImage(Localizable.Images.UploadOnCloud)
            };

            AddLink(splitButtonCommand.CommandLinks, fileUploadCommand);
            AddLink(splitButtonCommand.CommandLinks, new FilePathBrowserControlCommandFolderUpload(control));

            return splitButtonCommand;
        }

        /// <summary>
        /// Every command receives the same items list and directory, so the menu acts on the whole
        /// selection passed in. Setting BeginAGroup on rename and copy-path splits the menu into
        /// three groups: copy/cut/delete, then rename, then copy path. Each call registers one more
        /// popup in PopupMenus.
        /// </summary>
        public PopupMenuBase BuildFileContextMenu(IFileBrowserListControl fileBrowserListControl, List<IListItemFileBrowserBase> items, string directory)
        {
            var result = PopupMenuBase.CreateInstance("FileBrowser", IdeManager);
            var manager = IdeManager.BarManager;

            result.CommandLinks.Add(MakeLink(new FileItemCommandCopy(fileBrowserListControl, items, directory)));
            result.CommandLinks.Add(MakeLink(new FileItemCommandCut(fileBrowserListControl, items, directory)));
            result.CommandLinks.Add(MakeLink(new FileItemCommandDelete(fileBrowserListControl, items, directory)));

            var renameLink = MakeLink(new FileItemCommandRename(fileBrowserListControl, items, directory));
            renameLink.BeginAGroup = true;
            result.CommandLinks.Add(renameLink);

            var copyPath = MakeLink(new FileItemCommandCopyPath(fileBrowserListControl, items, directory));
            copyPath.BeginAGroup = true;
            result.CommandLinks.Add(copyPath);

            manager.PopupMenus.Add(result);
            return result;
        }

        /// <summary>
        /// This menu holds only Paste, which targets currentPath. Like the file menu, each call
        /// registers a new popup with the bar manager.
        /// </summary>
        public PopupMenuBase BuildGeneralContextMenu(IFileBrowserListControl fileBrowserListControl, string currentPath)
        {
            var result = PopupMenuBase.CreateInstance("FileBrowser", IdeManager);
            var manager = IdeManager.BarManager;

            var item = new FileItemCommandPaste(fileBrowserListControl, currentPath);
            result.CommandLinks.Add(MakeLink(item));
            manager.PopupMenus.Add(result);

            return result;
        }
    }
}
