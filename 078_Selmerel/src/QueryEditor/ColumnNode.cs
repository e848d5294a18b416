/*
 * Tree node for one table column, labelled "Name (type)", that renames the column in the database
 * when the user finishes editing its label.
 */
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

public class ColumnNode : BaseNode
{
    public TableColumn Column;

    public ColumnNode(TableColumn column, TreeViewBaseWPF treeView, bool allowsEdit = true) : base(
        string.Empty, treeView)
    {
        Column = column;
        HeaderText = ColumnStr;
        _AllowsEdit = allowsEdit;
    }

    /// <summary>
    /// Null unless the parent node is a ColumnsNode.
    /// </summary>
    public TableInfo TableInfo => ParentNode is ColumnsNode columnsNode ? columnsNode.Table : null;

    /// <summary>
    /// For a column named Id with type int, the header reads "Id (int)".
    /// </summary>
    public string ColumnStr => Column.Name + " (" + Column.DbDataTypeName + ")";

    public override string PopupMenuName => "ColumnNodeMenu";

    public override void HandleBeforeEdit(RenameNodeEventArgs e)
    {
    }

    /// <summary>
    /// An empty or cancelled label, or one the provider rejects, restores the header. After a
    /// rename attempt the edit is still cancelled, so the typed text is not applied and the header
    /// keeps the value RenameColumn set.
    /// </summary>
    public override void HandleAfterEdit(RenameNodeEventArgs e)
    {
        if (e.CancelEdit || string.IsNullOrEmpty(e.Label))
        {
            e.CancelEdit = true;
            HeaderText = ColumnStr;
        }
        else
        {
            var dbInfo = GetSelectedNodeDbInfo();
            if (dbInfo == null || !dbInfo.GetProvider().IsColumnNameValid(e.Label))
            {
                e.CancelEdit = true;
                HeaderText = ColumnStr;
                return;
            }

            RenameColumn(TableInfo, e.Label);
            e.CancelEdit = true;
        }
    }

    private void RenameColumn(TableInfo tableInfo, string newName)
    {
        var provider = GetSelectedNodeDbInfo().GetProvider();
        var query = provider.GetRenameColumnScript(TableInfo, Column.Name, newName);

        // An empty script means the provider cannot rename columns, so the user is told the
        // provider type and nothing runs.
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
            // The in-memory name changes only after the statement succeeds; on a provider error
            // the header goes back to the old name.
            Column.Name = newName;
            HeaderText = ColumnStr;
        }
        catch (DbProviderException ex)
        {
            InfoBoxWPF.ShowError(Window.GetWindow(TreeView), ex);
            HeaderText = ColumnStr;
        }
    }
}
