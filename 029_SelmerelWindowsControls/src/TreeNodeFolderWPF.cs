/*
 * A tree node for a folder. It switches between closed and open folder icons as it collapses and
 * expands, decides whether it can be renamed from its parent node, and asks the browser handler to
 * rename it.
 */
using Selmerel.BaseControls;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    public class TreeNodeFolderWPF : TreeNodeFileBrowserWPF
    {
        public TreeNodeFolderWPF(string folderName, TreeViewWPF treeView) : base(folderName, treeView)
        {
            ImageKey = Localizable.Images.FolderSmall;
        }

        public override bool RenameAllowed
        {
            get
            {
                // A folder nested inside another folder can always be renamed. A folder directly
                // under a connection node asks the handler about its path, and any other parent
                // forbids renaming.
                if (Parent is TreeNodeFolderWPF) return true;
                if (Parent is TreeNodeCloudConnectionWPF) return FileBrowserHandler?.RenameAllowed(FullPath) ?? false;
                return false;
            }
        }

        public override void StateChanged(bool collapsed)
        {
            TreeViewWPF treeView = GetTree(this);
            // Icon changes are re-run on the tree's dispatcher when the call comes from another
            // thread.
            if (treeView?.Dispatcher?.CheckAccess() == false)
            {
                var treeNodeFolderStateChanged = new StateChangedDelegate(StateChanged);
                treeView.Dispatcher?.Invoke( treeNodeFolderStateChanged, collapsed );
                return;
            }
            ImageKey = collapsed ? Localizable.Images.FolderSmall : Localizable.Images.FolderOpenSmall;
        }
        
        private delegate void StateChangedDelegate(bool collapsed);

        public override void Rename(string newName)
        {
            // Both paths end with a backslash to mark them as directories, and the new name is
            // trimmed. For example, " reports " becomes "reports\\". The rename is started without
            // being awaited.
            FileBrowserHandler?.RenameAsync(this.FullPath + "\\", newName.Trim() + "\\");
        }
    }
}
