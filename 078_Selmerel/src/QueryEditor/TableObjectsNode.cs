/*
 * Abstract folder that asks the provider for table objects of one kind and passes each to the
 * subclass's AddNode. GetSchemaNode lets subclasses group entries under one child node per schema.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

public abstract class TableObjectsNode : CompositeNode
{
    public TableObjectTypes TableObjectTpes;

    public TableObjectsNode(string text, TableObjectTypes tableObjectTypes, TreeViewBaseWPF treeView) : base(text, treeView)
    {
        TableObjectTpes = tableObjectTypes;
        ImageKey = Strings.Folder;
    }

    public override void Fill(DatabaseInfo dbInfo)
    {
        var provider = dbInfo.GetProvider();

        try
        {
            TreeItems.Clear();
            foreach (TableInfo tableInfo in provider.GetTableObjects(dbInfo, TableObjectTpes))
            {
                AddNode(tableInfo);
            }


        }
        catch (Exception ex)
        {
            // Any exception is caught and shown, not only provider errors, and children added
            // before it stay in the tree.
            InfoBoxWPF.ShowError(ex);
        }
    }

    protected abstract void AddNode(TableInfo tableInfo);

    protected TableSchemaNode GetSchemaNode(string schema)
    {
        // Schema names are matched by exact, case-sensitive node text, and the first match is
        // returned.
        foreach (var node in TreeItems)
        {
            if (node is TableSchemaNode && node.Text == schema)
            {
                return (TableSchemaNode) node;
            }
        }

        return null;
    }
}
