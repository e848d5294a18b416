/*
 * Node for one table that loads the table's schema from the provider and builds column and key
 * folders under it, plus an index folder when the provider supports indexes. The Table property
 * loads lazily through Fill on first read. Renaming takes two steps: HandleBeforeEdit shows the
 * bare name and remembers the selected node. HandleAfterEdit then checks the new name, confirms
 * the table still exists, runs the provider's rename script and updates the header of the
 * remembered node.
 */
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

public class TableNode : CompositeNode
{
    private const string TableNodeMenu = "TableNodeMenu";
    private const string VirtualEntityNodeMenu = "VirtualEntityNodeMenu";

    protected Table _Table;
    /// <summary>
    /// Set in HandleBeforeEdit, so a rename needs that call to come before HandleAfterEdit.
    /// </summary>
    public TreeViewNodeViewModel SelectedRenameNode;

    public TableInfo TableInfo;

    public TableNode(TableInfo tableInfo, TreeViewBaseWPF treeView) : base(tableInfo.Name, treeView)
    {
        TableInfo = tableInfo;
        ImageKey = "Table";

        _AllowsEdit = true;
    }

    public Table Table
    {
        get
        {
            // A failed load leaves _Table null, so each later read tries the load again.
            if (_Table == null)
            {
                Fill(GetSelectedNodeDbInfo());
            }

            return _Table;
        }
    }

    public override string PopupMenuName => TableNodeMenu;

    public override void Fill(DatabaseInfo dbInfo)
    {
        LoadTable(dbInfo, TableInfo);
        // On a failed load the existing children are left in place.
        if (_Table == null) return;
        TreeItems.Clear();
        Add(new ColumnsNode(Table, TreeView));
        // The provider type singled out here gets keys built from column flags through
        // VirtualKeysNode.
        Add(dbInfo.DataProvider == DataProviderType.Snowflake
            ? new VirtualKeysNode(Table, TreeView)
            : new KeysNode(Table, TreeView));

        if (dbInfo.GetProvider().SupportsIndexes)
        {
            Add(new IndexesNode(Table, TreeView));
        }
    }


    public override void HandleBeforeEdit(RenameNodeEventArgs e)
    {
        // The edit box starts from the bare name; when the edit ends, the header is set back to
        // the full name.
        HeaderText = TableInfo.Name;
        SelectedRenameNode = TreeView.SelectedNode;
    }

    public override void HandleAfterEdit(RenameNodeEventArgs e)
    {
        if (e.CancelEdit || e.Label == null)
        {
            HeaderText = TableInfo.FullName;
            return;
        }

        // The new name, e.Label, is checked against the provider's naming rules.
        if (!string.IsNullOrEmpty(e.Label))
        {
            var dbInfo = GetSelectedNodeDbInfo();
            if (dbInfo == null || !dbInfo.GetProvider().IsTableNameValid(e.Label))
            {
                e.CancelEdit = true;
                HeaderText = TableInfo.FullName;
                return;
            }

            if (!dbInfo.GetProvider().DoesTableExist(dbInfo, TableInfo))
            {
                InfoBoxWPF.Show(string.Format(Messages.TableP0DoesNotExist.Text, TableInfo.FullName));
                e.CancelEdit = true;
                return;
            }

            RenameTable(TableInfo, e.Label);
            // The edit is cancelled even after a rename so the typed label does not replace the
            // header that RenameTable set.
            e.CancelEdit = true;
        }
        else
        {
            HeaderText = TableInfo.FullName;
        }
    }

    private void RenameTable(TableInfo tableInfo, string newName)
    {
        var provider = GetSelectedNodeDbInfo().GetProvider();
        var query = provider.GetRenameTableScript(tableInfo, newName);

        if (string.IsNullOrEmpty(query))
        {
            InfoBoxWPF.Show(
                string.Format(Messages.RenameIsNotSupportedForP0.Text,
                    EnumProcessor.GetDescription(typeof(DataProviderType), provider.ProviderType)));
            return;
        }

        try
        {
            provider.ExecuteNonQuery(query, GetSelectedNodeDbInfo());
            // The name changes only after the statement succeeds; on a provider error, only the
            // selected node's header is reset.
            tableInfo.Name = newName;
            SelectedRenameNode.HeaderText = tableInfo.FullName;
        }
        catch (DbProviderException ex)
        {
            InfoBoxWPF.ShowError(Window.GetWindow(TreeView), ex);
            TreeView.SelectedNode.HeaderText = tableInfo.FullName;
        }
    }

    protected void LoadTable(DatabaseInfo dbInfo, TableInfo tableInfo)
    {
        LoadTableOrView(dbInfo, tableInfo, false);
    }

    protected void LoadView(DatabaseInfo dbInfo, TableInfo tableInfo)
    {
        LoadTableOrView(dbInfo, tableInfo, true);
    }

    /// <summary>
    /// On a provider error the message is shown and _Table keeps its previous value, which is null
    /// on a first load.
    /// </summary>
    private void LoadTableOrView(DatabaseInfo dbInfo, TableInfo tableInfo, bool isView)
    {
        var provider = dbInfo.GetProvider();

        try
        {
            _Table = provider.GetTableSchema(tableInfo, dbInfo);
        }
        catch (DbProviderException ex)
        {
            InfoBoxWPF.ShowError(Window.GetWindow(TreeView), ex);
        }
    }
}
