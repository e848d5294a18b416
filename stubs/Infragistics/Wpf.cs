// Stand-in for Infragistics WPF controls (XamDataGrid data presenter, editors, converters) and shared types, written from the calls this product makes; not the vendor's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Data;

[assembly: System.Windows.Markup.XmlnsDefinition("http://infragistics.com/DataPresenter", "Infragistics.Windows.DataPresenter")]

namespace Infragistics.Shared
{
    public class ResourceCustomizer
    {
        private readonly Dictionary<string, string> _custom = new Dictionary<string, string>();
        public void SetCustomizedString(string name, string value) => _custom[name] = value;
        public string GetCustomizedString(string name) => _custom.TryGetValue(name, out string v) ? v : null;
        public void ResetAllCustomizedStrings() => _custom.Clear();
    }
}

namespace Infragistics.Controls.Primitives
{
    public class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is bool b ? !b : value;
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => value is bool b ? !b : value;
    }
}

namespace Infragistics.Controls.Editors
{
    // The product names this namespace in a using line only.
    internal static class EditorsNamespace { }
}

namespace Infragistics.Windows.Controls
{
    // The product names this namespace in a using line only.
    internal static class ControlsNamespace { }
}

namespace Infragistics.Windows.Editors
{
    public class XamComboEditor : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable), typeof(XamComboEditor));
        public static readonly DependencyProperty IsEditableProperty = DependencyProperty.Register(nameof(IsEditable), typeof(bool), typeof(XamComboEditor));
        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public bool IsEditable { get => (bool)GetValue(IsEditableProperty); set => SetValue(IsEditableProperty, value); }
    }
}

namespace Infragistics.Documents.Excel
{
    public enum WorkbookFormat { Excel97To2003, Excel2007, Excel2007MacroEnabled, Excel2007MacroEnabledTemplate, Excel2007Template, Excel97To2003Template, StrictOpenXml }
}

namespace Infragistics.Windows.DataPresenter
{
    public struct FieldLength
    {
        public FieldLength(double pixels) { Value = pixels; }
        public double Value { get; }
    }

    public class Field : DependencyObject
    {
        public string Name { get; set; }
        public object Label { get; set; }
        public Type DataType { get; set; } = typeof(object);
        public string Format { get; set; }
        public TextAlignment LabelTextAlignment { get; set; }
        public FieldLength? Width { get; set; }
        public Visibility Visibility { get; set; }
    }
    public class FieldCollection : ObservableCollection<Field>
    {
        public Field this[string name] => this.FirstOrDefault(f => f.Name == name);
    }
    public class FieldLayout : DependencyObject
    {
        public string Key { get; set; }
        public FieldCollection Fields { get; } = new FieldCollection();
    }
    public class FieldLayoutCollection : ObservableCollection<FieldLayout> { }

    public abstract class Record
    {
        public DataPresenterBase DataPresenter { get; internal set; }
        public FieldLayout FieldLayout { get; internal set; }
        public int Index { get; internal set; }
        public bool IsSelected { get; set; }
    }
    public class Cell
    {
        internal Cell(DataRecord record, Field field) { Record = record; Field = field; }
        public DataRecord Record { get; }
        public Field Field { get; }
        public object Value { get => Record.GetValue(Field); set => Record.SetValue(Field, value); }
        public Type EditorType { get; private set; }
        public Style EditorStyle { get; private set; }
        public Type EditAsType { get; private set; }
        public void SetEditorSettings(Type editorType, Style editorStyle, Type editAsType) { EditorType = editorType; EditorStyle = editorStyle; EditAsType = editAsType; }
    }
    public class CellCollection : IEnumerable<Cell>
    {
        private readonly DataRecord _record;
        private readonly Dictionary<Field, Cell> _cells = new Dictionary<Field, Cell>();
        internal CellCollection(DataRecord record) { _record = record; }
        public int Count => _record.FieldLayout?.Fields.Count ?? 0;
        public Cell this[Field f] { get { if (f == null) return null; if (!_cells.TryGetValue(f, out Cell c)) _cells[f] = c = new Cell(_record, f); return c; } }
        public Cell this[string name] => this[_record.FieldLayout?.Fields[name]];
        public Cell this[int i] => this[_record.FieldLayout.Fields[i]];
        public IEnumerator<Cell> GetEnumerator() { for (int i = 0; i < Count; i++) yield return this[i]; }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
    public class DataRecord : Record
    {
        public DataRecord(object dataItem) { DataItem = dataItem; Cells = new CellCollection(this); }
        public object DataItem { get; }
        public CellCollection Cells { get; }
        internal object GetValue(Field f) => DataItem is DataRowView v && f != null && v.Row.Table.Columns.Contains(f.Name) ? v[f.Name] : null;
        internal void SetValue(Field f, object value)
        {
            if (!(DataItem is DataRowView v) || f == null) return;
            v[f.Name] = value ?? DBNull.Value;
            DataPresenter?.RaiseCellUpdated(Cells[f]);
        }
    }
    public class RecordCollection : ReadOnlyObservableCollection<Record>
    {
        internal RecordCollection(ObservableCollection<Record> list) : base(list) { }
    }

    public static class DataPresenterCommands
    {
        public static readonly RoutedCommand Copy = new RoutedCommand("Copy", typeof(DataPresenterCommands));
        public static readonly RoutedCommand Paste = new RoutedCommand("Paste", typeof(DataPresenterCommands));
    }

    public class DataPresenterBase : Control
    {
        public static readonly DependencyProperty DataSourceProperty = DependencyProperty.Register(nameof(DataSource), typeof(IEnumerable), typeof(DataPresenterBase), new PropertyMetadata(null, (d, e) => ((DataPresenterBase)d).Rebind()));
        public static readonly DependencyProperty ThemeProperty = DependencyProperty.Register(nameof(Theme), typeof(string), typeof(DataPresenterBase));
        private readonly ObservableCollection<Record> _records = new ObservableCollection<Record>();
        public DataPresenterBase() { Records = new RecordCollection(_records); }
        public IEnumerable DataSource { get => (IEnumerable)GetValue(DataSourceProperty); set => SetValue(DataSourceProperty, value); }
        public string Theme { get => (string)GetValue(ThemeProperty); set => SetValue(ThemeProperty, value); }
        public FieldLayoutCollection FieldLayouts { get; } = new FieldLayoutCollection();
        public RecordCollection Records { get; }
        public bool ExecuteCommand(RoutedCommand command) { if (command == null || !command.CanExecute(null, this)) return false; command.Execute(null, this); return true; }
        private void Rebind()
        {
            _records.Clear(); FieldLayouts.Clear();
            IEnumerable source = DataSource;
            if (source is DataSet ds) source = ds.Tables.Count > 0 ? ds.Tables[0].DefaultView : null;
            else if (source is DataViewManager dvm) source = dvm.DataSet.Tables.Count > 0 ? dvm.CreateDataView(dvm.DataSet.Tables[0]) : null;
            else if (source is DataTable dt) source = dt.DefaultView;
            if (source == null) return;
            FieldLayout layout = new FieldLayout();
            if (source is DataView view)
            {
                layout.Key = view.Table?.TableName;
                foreach (DataColumn c in view.Table.Columns) layout.Fields.Add(new Field { Name = c.ColumnName, Label = c.Caption, DataType = c.DataType });
            }
            FieldLayouts.Add(layout);
            int i = 0;
            foreach (object item in source)
            {
                DataRecord r = new DataRecord(item) { DataPresenter = this, FieldLayout = layout, Index = i++ };
                _records.Add(r);
                InitializeRecord?.Invoke(this, new Events.InitializeRecordEventArgs(r));
            }
        }
        internal void RaiseCellUpdated(Cell cell) => CellUpdated?.Invoke(this, new Events.CellUpdatedEventArgs(cell));
        public event EventHandler<Events.InitializeRecordEventArgs> InitializeRecord;
        public event EventHandler<Events.CellUpdatedEventArgs> CellUpdated;
    }
    public class XamDataGrid : DataPresenterBase { }
}

namespace Infragistics.Windows.DataPresenter.Events
{
    public class InitializeRecordEventArgs : RoutedEventArgs
    {
        public InitializeRecordEventArgs(Record record) { Record = record; }
        public Record Record { get; }
        public bool ReInitialize { get; set; }
    }
    public class CellUpdatedEventArgs : RoutedEventArgs
    {
        public CellUpdatedEventArgs(Cell cell) { Cell = cell; }
        public Cell Cell { get; }
        public Record Record => Cell?.Record;
        public Field Field => Cell?.Field;
    }
}

namespace Infragistics.Windows.DataPresenter.ExcelExporter
{
    using Infragistics.Documents.Excel;

    public class DataPresenterExcelExporter
    {
        // Writing a workbook is the vendor's work; the stand-in writes nothing.
        public Task ExportAsync(DataPresenterBase dataPresenter, string fileName, WorkbookFormat workbookFormat) => Task.CompletedTask;
    }
}
