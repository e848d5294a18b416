/*
 * Contract for a file browser exposing the selected item, node and FTP connection, and deleting,
 * refreshing or opening the selection.
 */
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.BaseControls;

namespace Selmerel.WindowsControls
{
    public interface IFileBrowserControlWPF
    {
        FSItem SelectedItem { get; }

        FtpConnectInfo ConnectInfo { get; }

        TreeViewNode SelectedNode { get; }

        void DeleteSelectedNode();
        void RefreshSelectedNode();
        void OpenSelectedFile();
    }
}
