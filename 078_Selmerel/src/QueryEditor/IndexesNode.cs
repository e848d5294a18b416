/*
 * Folder node that asks the provider for a table's indexes and adds one IndexNode for each index
 * returned.
 */
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Index = Selmerel.Core.Index;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

public class IndexesNode : TableComponentNode
{
    public IndexList Indexes;

    public IndexesNode(Table table, TreeViewBaseWPF treeView) :
        base(Localization.Localizable.DbBrowser.Indexes, table, treeView)
    {
        ImageKey = Strings.Folder;
    }

    public override void Fill(DatabaseInfo dbInfo)
    {
        var provider = dbInfo.GetProvider();
        // Children are cleared before the fetch. A null result therefore leaves the folder empty,
        // and a provider error is shown in a box owned by the tree's window after any earlier
        // adds.
        TreeItems.Clear();

        try
        {
            Indexes = provider.GetIndexes(Table, dbInfo);

            if (Indexes == null) return;

            foreach (Index index in Indexes)
            {
                Add(new IndexNode(index, TreeView));
            }
        }
        catch (DbProviderException ex)
        {
            InfoBoxWPF.ShowError(Window.GetWindow(TreeView), ex);
        }
    }
}
