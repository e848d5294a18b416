/*
 * Lets the user choose a logical data type and a database-specific type for a bulk modification.
 * The provider passed to the constructor limits the first combo box to its supported data types.
 * Every selection change there runs UpdateComboBox, which refills the second combo box with the
 * distinct display names the provider's type processor returns for that data type and selects the
 * first. GetBulkOperationContext copies the chosen enum value and the type name into the context
 * built by the base class.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI;

public class ModifyDataTypeControlWpf : BaseModificationControlWPF
{
    private Label _label;
    private Label _labelDbType;
    private EnumComboBoxWPF _typeComboBox;
    private ComboBox _dbTypeComboBox;
    /// <summary>
    /// Supplies both the allowed data types and the database types for each of them; a null
    /// provider leaves both lists without provider entries.
    /// </summary>
    private IDbProvider _provider;

    public IDbProvider Provider
    {
        get => _provider;
        set => _provider = value;
    }

    public ModifyDataTypeControlWpf(IDbProvider provider)
    {
        Provider = provider;
        ShowRadioButtons = false;
    }

    protected override void InitializeCustomLayout()
    {
        HeadingTextBlock.Text = Strings.ModifyDataType;
        _label = new Label { Content = Strings.DataType, Style = (System.Windows.Style)FindResource("LabelStyle") };
        _typeComboBox = new EnumComboBoxWPF { Style = (System.Windows.Style)FindResource("ComboBoxStyle"), EnumType = typeof(DataType), SelectedIndex = 0 };
        // Hooked up before the first selection is set, so choosing an item below also refreshes
        // the database types.
        _typeComboBox.SelectionChanged += OnDataTypeChanged;
        _labelDbType = new Label { Content = Strings.DbType, Style = (System.Windows.Style)FindResource("LabelStyle") };
        _dbTypeComboBox = new SelmerelComboBoxWPF{ Style = (System.Windows.Style)FindResource("ComboBoxStyle"), ItemsSource = GetDbTypes(), SelectedIndex = 0 };

        // The list of supported data types becomes the combo box filter; with no provider, an
        // empty list is used instead.
        _typeComboBox.EnumFilter = Provider?.GetSupportedDataTypes().Cast<object>().ToList() ?? new List<object>();
        if (_typeComboBox.Items.Count > 0)
        {
            _typeComboBox.SelectedItem = _typeComboBox.Items[0];
        }

        // Fills the database type box for the data type now current, including the case where no
        // item was selected above.
        UpdateComboBox();

        var stackPanel = new StackPanel {Orientation = System.Windows.Controls.Orientation.Horizontal};
        stackPanel.Children.Add(_label);
        stackPanel.Children.Add(_typeComboBox);
        stackPanel.Children.Add(_labelDbType);
        stackPanel.Children.Add(_dbTypeComboBox);
        Grid.SetRow(stackPanel, 1);
        Grid.Children.Add(stackPanel);
    }

    private void OnDataTypeChanged(object sender, SelectionChangedEventArgs e)
    {
        UpdateComboBox();
    }

    private void UpdateComboBox()
    {
        // A null current value falls back to DataType.Unknown before the provider is asked.
        var dataType = (DataType)(_typeComboBox.CurrentEnumValue ?? DataType.Unknown);
        // This is null when there is no provider. Distinct removes repeated display names, so
        // names A, B, A become A, B.
        IEnumerable<string> itemSource = Provider?.DbTypeProcessor.GetDbDataTypes(dataType)
            .Select(dbType => dbType.DisplayName).Distinct();

        if (_dbTypeComboBox.ItemsSource.GetCount() > 0)
        {
            // this clear is needed, because selectedIndex = 0 will not fire selection change if first item is same
            _dbTypeComboBox.ItemsSource = null;
        }

        // With no provider or no matching types, the method leaves the list empty and selects
        // nothing.
        if (itemSource == null || !itemSource.Any())
        {
            return;
        }

        // ToArray evaluates the query once, so the combo box holds a fixed snapshot and not a live
        // query.
        _dbTypeComboBox.ItemsSource = itemSource.Cast<object>().ToArray();
        _dbTypeComboBox.SelectedIndex = 0;
    }

    private IEnumerable GetDbTypes()
    {
        var dataType = (DataType) _typeComboBox.CurrentEnumValue;
        return Provider?.DbTypeProcessor.GetDbDataTypes(dataType)
            .Select(dbType => dbType.DisplayName).Distinct();
    }

    public override void Reset()
    {
        base.Reset();
        // Moving to index 0 raises SelectionChanged when the index actually changes, which
        // rebuilds the database type list.
        _typeComboBox.SelectedIndex = 0;
    }

    public override BulkOperationContext GetBulkOperationContext()
    {
        var context = base.GetBulkOperationContext();
        context.DataType = (DataType)_typeComboBox.CurrentEnumValue;
        // This is null when no database type is selected, for example after a data type with no
        // database types emptied the list.
        context.DbTypeName = _dbTypeComboBox.SelectedItem?.ToString();

        return context;
    }
}
