/*
 * Editor page for a dataflow step that writes to a database table. It shows and edits the target
 * table, the key fields, case-sensitive matching, the write type and the insert batch size, all
 * stored on the step cast to IHasDbWriteStrategy. RefreshView copies that model into the controls.
 * The control event handlers copy user changes back. The _Refreshing flag stops the handlers from
 * writing the model's own values back while RefreshView fills the controls.
 */
using System;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.Controls;

[WizardPageDescription(Constants.DataflowPickTableWrite, "")]
public partial class DataflowPickTableWriteStrategyWPF : BaseDataFlowItemEditorControlWPF
{
    /// <summary>
    /// Set by RefreshView while it loads the controls. Every change handler returns early while it
    /// is true.
    /// </summary>
    bool _Refreshing;

    /// <summary>
    /// The handlers are attached after InitializeComponent, so values set in XAML during
    /// initialization do not reach the model.
    /// </summary>
    public DataflowPickTableWriteStrategyWPF()
    {
        InitializeComponent();
        checkBoxCaseSensitive.Checked += checkBoxCaseSensitive_CheckedChanged;
        checkBoxCaseSensitive.Unchecked += checkBoxCaseSensitive_CheckedChanged;
        radioButtonBulk.Checked += RadioButtonBulkInsert_CheckedChanged;
        radioButtonBulk.Unchecked += RadioButtonBulkInsert_CheckedChanged;
        radioButtonArray.Checked += RadioButtonArray_CheckedChanged;
        radioButtonArray.Unchecked += RadioButtonArray_CheckedChanged;
        numericUpDownBulkInsertBatchSize.ValueChanged += NumericUpDownBulkInsertBatchSize_ValueChanged;
        baseTable.pickTableControl.tableInfoControl.TableInfoChanged += tableInfoControl_TableInfoChanged;
    }

    /// <summary>
    /// Throws InvalidCastException if the step being edited does not implement IHasDbWriteStrategy.
    /// </summary>
    private IHasDbWriteStrategy CurrentInstance => (IHasDbWriteStrategy)Action;

    public bool CanMoveNext => baseTable.CanMoveNext;


    protected override void RefreshView()
    {
        base.RefreshView();
        // The table picker gets a data source built from the step's database info before it gets
        // the table, so it knows which connection the table belongs to.
        baseTable.pickTableControl.tableInfoControl.CurrentInstance =
            new Selmerel.Persistence.DataSource(CurrentInstance.DbInfo);
        baseTable.pickTableControl.tableInfoControl.TableInfo = CurrentInstance.DbInfo.TableInfo;
        _Refreshing = true;
        // Keys are loaded only once a table is named. Without one there is no layout to offer
        // fields from.
        if (CurrentInstance.DbInfo.TableInfo.FullName != null)
        {
            RefreshKeys();
        }

        groupBoxMatchingOptions.Visibility = CurrentInstance.SupportsSync ? Visibility.Visible : Visibility.Collapsed;
        checkBoxCaseSensitive.IsChecked = CurrentInstance.IsCaseSensitive;
        radioButtonArray.IsChecked = CurrentInstance.TableWriteType == TableWriteType.Array;
        radioButtonBulk.IsChecked = CurrentInstance.TableWriteType == TableWriteType.Bulk;
        // The batch size is shown in thousands using integer division, so 25000 shows as 25 and
        // 2500 shows as 2.
        numericUpDownBulkInsertBatchSize.Value = CurrentInstance.InsertBatchSize / 1000;
        _Refreshing = false;
        // Load options stay visible only for these four providers. Any other provider collapses
        // the group.
        if (CurrentInstance.DbInfo.DataProvider is Core.DataProviderType.MSAccess or Core.DataProviderType.SqlServer
                or Core.DataProviderType.Oledb or Core.DataProviderType.SapHana)
        {
        }
        else
        {
            groupBoxLoadOptions.Visibility = Visibility.Collapsed;
        }
    }

    /// <summary>
    /// Rebuilds the key choices from the current layout, then reselects the step's stored key
    /// fields.
    /// </summary>
    protected virtual void RefreshKeys()
    {
        multiSelectDropDownButtonForKeys.ItemsSource =
            baseTable.MakeSettingFieldCollection(CurrentInstance.Layout);
        multiSelectDropDownButtonForKeys.SelectedItems = CurrentInstance.KeyFields;
    }

    /// <summary>
    /// For a user-picked table, stores it on the step and rebuilds the layout from it. A null
    /// layout keeps the previous one.
    /// </summary>
    public void tableInfoControl_TableInfoChanged(object sender, EventArgs e)
    {
        if (_Refreshing)
        {
            return;
        }

        CurrentInstance.TableInfo = baseTable.pickTableControl.tableInfoControl.TableInfo;
        var layout =
            baseTable.BuildTableLayout(CurrentInstance.DbInfo, CurrentInstance.TableInfo);
        if (layout != null)
        {
            CurrentInstance.Layout = layout;
        }

        RefreshKeys();
    }


    private void checkBoxCaseSensitive_CheckedChanged(object? sender, EventArgs e)
    {
        if (_Refreshing)
        {
            return;
        }

        CurrentInstance.IsCaseSensitive = checkBoxCaseSensitive.IsChecked.Value;
    }

    /// <summary>
    /// Checked and Unchecked both call this handler. It always writes Bulk, whichever event fired.
    /// </summary>
    private void RadioButtonBulkInsert_CheckedChanged(object? sender, EventArgs e)
    {
        if (_Refreshing)
        {
            return;
        }

        CurrentInstance.TableWriteType = TableWriteType.Bulk;
    }

    private void RadioButtonArray_CheckedChanged(object? sender, EventArgs e)
    {
        if (_Refreshing)
        {
            return;
        }

        CurrentInstance.TableWriteType = TableWriteType.Array;
    }

    private void NumericUpDownBulkInsertBatchSize_ValueChanged(object? sender, EventArgs e)
    {
        // Returns early when the box is empty, so clearing it leaves the stored batch size
        // unchanged.
        if (_Refreshing || !numericUpDownBulkInsertBatchSize.Value.HasValue)
        {
            return;
        }

        // Converts thousands back to rows, so 25 becomes 25000.
        CurrentInstance.InsertBatchSize = ((int)numericUpDownBulkInsertBatchSize.Value!.Value) * 1000;
    }
    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();
        groupBoxMatchingOptions.Header = Localizable.Controls.WizardPageDataflowPickTableSync_groupBoxMatchingOptions_Text;
        // If the control or its selection is null, the comparison is false and the placeholder
        // text is not set. It is set only when the selection exists and is empty.
        if (multiSelectDropDownButtonForKeys?.SelectedItems?.Count < 1)
        {
            multiSelectDropDownButtonForKeys.Text = Localizable.Controls.WizardPageDataflowPickTableSync_multiSelectDropDownButtonForKeys_Text;
        }
        checkBoxCaseSensitive.Content = Localizable.Controls.WizardPageDataflowPickTableSync_checkBoxCaseSensitive_Text;
        labelKeyField.Content = Localizable.Controls.WizardPageDataflowPickTableSync_labelKeyField_Text;
    }
}
