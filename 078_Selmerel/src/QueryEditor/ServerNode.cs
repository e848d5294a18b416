/*
 * Top-level node for a server. Fill rebuilds its children with one DatabaseNode for each database
 * name the provider returns. A provider error is shown in a box, and databases added before the
 * error stay in the tree.
 */
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

public class ServerNode : CompositeNode
{
    public ServerNode(string serverNode, TreeViewBaseWPF treeView) : base(serverNode, treeView)
    {
        ImageKey = Strings.Server;
    }

    public override string PopupMenuName => "ServerNodeMenu";

    public override void Fill(DatabaseInfo dbInfo)
    {
        var provider = dbInfo.GetProvider();
        TreeItems.Clear();

        try
        {
            foreach (var databaseName in provider.GetDatabases(dbInfo))
            {
                Add(new DatabaseNode(databaseName, TreeView));
            }
        }

        catch (DbProviderException ex)
        {
            InfoBoxWPF.ShowError(Window.GetWindow(TreeView), ex);
        }
    }
}
