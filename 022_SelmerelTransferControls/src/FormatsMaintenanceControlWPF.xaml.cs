/*
 * Grid editor for the format strings of one data type in a Formats object; the data type is picked
 * in a combo box. FillGrid wraps each format from CurrentInstance.GetDataFormatList in a
 * FormatMaintainenceViewModel row, and the grid is bound to the _items collection of those rows.
 * Deleting a row or editing a row's Format rebuilds that type's list from the rows through
 * SaveFormatsEx, and an edited row also gets a fresh sample. While code fills the combo or the
 * grid, the shared _ModifiedByRefresh flag is raised so the change handlers ignore those changes.
 * Edits reach only the in-memory Formats; the base SaveFormats writes the file.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.TransferControls;

/// <summary>
/// Interaction logic for FormatsMaintenanceControlWPF.xaml
/// </summary>
public partial class FormatsMaintenanceControlWPF : BaseFormatsControlWPF
{
    /// <summary>
    /// True while FillCombo or FillGrid run. Every change handler returns early while it is set.
    /// </summary>
    private bool _ModifiedByRefresh = false;
    private ObservableCollection<FormatMaintainenceViewModel> _items = new ObservableCollection<FormatMaintainenceViewModel>();

    public FormatsMaintenanceControlWPF()
    {
        InitializeComponent();
        BuildGrid();
        FillCombo();

        dataGridView.MRUTag = "Formats Grid";

        comboBoxDataType.SelectionChanged += comboBoxDataType_SelectedIndexChanged;
        // Collection changes drive saving: a removed row rebuilds the list, and an added row is
        // wired up for edits.
        _items.CollectionChanged += dataGridView_UserDeletedRow;
    }

    private void dataGridView_UserDeletedRow(object? sender, NotifyCollectionChangedEventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        // Clear raises Reset, not Remove. So clearing the grid never triggers a save, even apart
        // from the flag.
        if (e.Action == NotifyCollectionChangedAction.Remove)
        {
            SaveFormatsEx();
        }
        else if (e.Action == NotifyCollectionChangedAction.Add)
        {
            // Rows added through the grid get hooked here so their Format edits are saved.
            // FillGrid subscribes its own rows directly.
            foreach (var item in e.NewItems)
            {
                (item as FormatMaintainenceViewModel).PropertyChanged += dataGridView_CellEndEdit;
            }
        }
    }

    private void dataGridView_CellEndEdit(object? sender, PropertyChangedEventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        // SampleValue changes are ignored, including the one two lines below, so setting the
        // sample does not loop back into a save.
        if (e.PropertyName == nameof(FormatMaintainenceViewModel.Format))
        {
            // The whole list is rebuilt from the rows before the sample is regenerated.
            SaveFormatsEx();
            if (sender is FormatMaintainenceViewModel rowModel)
            {
                rowModel.SampleValue = GenerateSampleValue(rowModel.Format);
            }
        }
    }

    private void comboBoxDataType_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        // Setting DataType also runs the base SetHeader hook. Then the grid is refilled for the
        // new type.
        base.DataType = (DataType)comboBoxDataType.CurrentEnumValue;
        FillGrid();
    }

    protected override void SetInstance()
    {
        // The grid is refilled whenever CurrentInstance is assigned.
        FillGrid();
    }

    private void BuildGrid()
    {
        // Both columns bind with UpdateSourceTrigger.PropertyChanged. So each keystroke in a
        // Format cell updates its row, which saves the list and regenerates the sample.
        var fmtColumn = dataGridView.AddTextColumn
            (Localizable.Controls.FormatsMaintenanceControl_Format_HeaderText, @"Format", false, DataType.String,
                System.Windows.Data.UpdateSourceTrigger.PropertyChanged);
        var sampleColumn = dataGridView.AddTextColumn
            (Localizable.Controls.FormatsMaintenanceControl_SampleValue_HeaderText, @"SampleValue", true, DataType.String,
                System.Windows.Data.UpdateSourceTrigger.PropertyChanged);

        dataGridView.Columns.Clear();
        dataGridView.Columns.Add(fmtColumn);
        dataGridView.Columns.Add(sampleColumn);
    }

    private void FillCombo()
    {
        var filterData = new List<object>
        {
            DataType.Integer,
            DataType.Date,
            DataType.Integer,
            DataType.Integer,
            DataType.String,
            DataType.DateTimeWithOffset
        };

        // Set so that setting the combo's value below is not treated as a user choice.
        _ModifiedByRefresh = true;
        comboBoxDataType.EnumType = typeof(DataType);
        comboBoxDataType.EnumFilter = filterData;
        comboBoxDataType.CurrentEnumValue = DataType.Date;

        _ModifiedByRefresh = false;
    }

    /// <summary>
    /// Fill the grid using the DataType value
    /// </summary>
    private void FillGrid()
    {
        _ModifiedByRefresh = true;
        _items.Clear();

        var formats = CurrentInstance.GetDataFormatList(DataType);
        foreach (var fmt in formats)
        {
            var item = new FormatMaintainenceViewModel()
            {
                Format = fmt,
                SampleValue = GenerateSampleValue(fmt)
            };
            item.PropertyChanged += dataGridView_CellEndEdit;
            _items.Add(item);
        }

        dataGridView.ItemsSource = _items;
        _ModifiedByRefresh = false;
    }

    /// <summary>
    /// Save the grid contents into the Formats instance
    /// </summary>
    private void SaveFormatsEx()
    {
        // The list returned for the current type is cleared and refilled from the rows in grid
        // order, skipping null Formats and duplicates. For example, rows "d", "yyyy", "d" leave
        // ["d", "yyyy"].
        var fmts = CurrentInstance.GetDataFormatList(DataType);
        fmts.Clear();
        foreach (var rowModel in _items)
        {
            var fmt = rowModel?.Format;
            if (fmt != null)
            {
                if (!fmts.Contains(fmt))
                {
                    fmts.Add(fmt);
                }
            }
        }
    }

    public void UpdateGrid()
    {
        // Recomputes the sample for the grid's current row only. It does nothing when there is no
        // current row or its Format is null.
        var current = dataGridView.CurrentItem as FormatMaintainenceViewModel;
        var fmt = current?.Format;
        if (fmt == null)
        {
            return;
        }

        current.SampleValue = GenerateSampleValue(fmt);
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();
        label1.Content = Localizable.Controls.FormatsMaintenanceControl_label1_Text;
    }
}

/// <summary>
/// Row model for the grid. Each setter raises PropertyChanged with the property's name, even when
/// the value is unchanged, and the control's edit handler keys on that name.
/// </summary>
public class FormatMaintainenceViewModel : INotifyPropertyChanged
{
    private string _format;
    private string _sampleValue;

    public string Format
    {
        get => _format;
        set
        {
            _format = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.Format)));
        }
    }

    public string SampleValue
    {
        get => _sampleValue;
        set
        {
            _sampleValue = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.SampleValue)));
        }
    }

    public event PropertyChangedEventHandler? PropertyChanged;
}
