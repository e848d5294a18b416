/*
 * Edits the name, schema and definition of an aggregate table in a data flow. Text box changes
 * write straight into the table held by Action, and a name or schema change also rebuilds the
 * table's single index. RefreshView copies the table back into the boxes with _ModifiedByRefresh
 * raised, so those handlers ignore the TextChanged events this causes.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer;
using Index = Selmerel.Core.Index;

namespace Selmerel.DataTransfer.Wizards;

using Selmerel.Localization;

using static Selmerel.Localization.Localizable;
using static Selmerel.Localization.Localizable;

public partial class DataModelAggregateTableInfoControlWPF : BaseDataFlowItemEditorControlWPF
{
    /// <summary>
    /// The cast throws if Action holds anything other than a DataModelItemDataEntityTable.
    /// </summary>
    private DataModelItemDataEntityTable CurrentTable => (DataModelItemDataEntityTable)Action;

    public DataModelAggregateTableInfoControlWPF()
    {
        InitializeComponent();

        TextBoxName.TextChanged += TextBoxName_TextChanged;
        TextBoxSchema.TextChanged += TextBoxSchema_TextChanged;
        TextBoxDefinition.TextChanged += TextBoxDefinition_TextChanged;
    }

    private void TextBoxSchema_TextChanged(object sender, EventArgs e)
    {
        // Trailing spaces are trimmed before storing, so "dbo  " is saved as "dbo". Like the name,
        // writes are skipped during refresh and the index is rebuilt with the new schema.
        if (_ModifiedByRefresh || CurrentTable.TableInfo == null) return;

        CurrentTable.TableInfo.Schema = TextBoxSchema.Text.TrimEnd(' ');
        UpdateIndex();
    }

    private void TextBoxName_TextChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;
        
        // Only trailing spaces are trimmed, as for the schema; leading spaces are kept.
        CurrentTable.TableInfo.Name =  TextBoxName.Text.TrimEnd(' ');  
        UpdateIndex();
    }
    
    private void UpdateIndex()
    {
        var tableInfo = CurrentTable.TableInfo;
        // Every name or schema edit replaces all indexes with one clustered primary key; other
        // indexes on the table are dropped.
        CurrentTable.Indexes.Clear();
        
        // For a table named "Sales" this yields "Idx_Sales", a clustered primary key over the
        // column named by Strings.AggregateId, in the table's current schema.
        var index = new Index
        {
            Name = "Idx_" + tableInfo.Name,
            TableName = tableInfo.Name,
            TableSchema = tableInfo.Schema,
            IsClustered = true,
            IsPrimaryKeyConstraint = true
        };

        index.AddColumn(Strings.AggregateId);
        CurrentTable.Indexes.Add(index);
    }

    private void TextBoxDefinition_TextChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;
        
        CurrentTable.Definition = TextBoxDefinition.Text;
    }

    protected override void RefreshView()
    {
        base.RefreshView();
        // The flag is raised around the copy so the TextChanged events it fires do not write the
        // values back or rebuild the index; it is lowered again once the boxes are filled.
        _ModifiedByRefresh = true;
        RefreshControls();
        _ModifiedByRefresh = false;
    }

    private void RefreshControls()
    {
        // Null-conditional reads leave the boxes empty when no table info exists yet.
        TextBoxName.Text = CurrentTable.TableInfo?.Name?.TrimEnd(' ');
        TextBoxSchema.Text = CurrentTable.TableInfo?.Schema?.TrimEnd(' ');
        TextBoxDefinition.Text = CurrentTable.Definition;
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();

        GroupBoxTableInfo.Header = Localizable.Controls.TableInfo;
        SchemaLabel.Content = Localizable.Controls.BaseConnectionControl_labelSchema_Text;
        TableNameLabel.Content = Localizable.Controls.Table;
    }
}
