// Stand-in for Infragistics WinForms controls (UltraWinGrid, editors, tabs, misc, chart, tooltips), written from the calls this product makes; not the vendor's code.
#pragma warning disable WFO1000
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win
{
    public enum DefaultableBoolean { Default, True, False }
    public enum GradientStyle { None, Default, Vertical, Horizontal, BackwardDiagonal, ForwardDiagonal, Elliptical, Rectangular, Circular }
    public enum HAlign { Default, Left, Center, Right }
    public enum UIElementBorderStyle { Default, None, Solid, Dashed, Dotted, Inset, Raised, RaisedSoft, InsetSoft, Rounded1, Rounded4, TwoColor, Etched, WindowsVista }
    public enum UIElementButtonStyle { Default, Button, Button3D, Borderless, Flat, FlatBorderless, Office2007ScrollbarButton, OfficeXPToolbarButton, Popup, PopupBorderless, PopupSoft, ScenicRibbonButton, WindowsVistaButton, WindowsVistaToolbarButton }

    public class Appearance
    {
        public Appearance() { }
        public Appearance(string key) { Key = key; }
        public string Key { get; set; }
        public Color BackColor { get; set; }
        public Color BackColor2 { get; set; }
        public Color BackColorDisabled { get; set; }
        public Color BackColorDisabled2 { get; set; }
        public Color BorderColor { get; set; }
        public Color ForeColor { get; set; }
        public Color ForeColorDisabled { get; set; }
        public GradientStyle BackGradientStyle { get; set; }
        public HAlign TextHAlign { get; set; }
        public Image Image { get; set; }
        public HAlign ImageHAlign { get; set; }
        public FontData FontData { get; } = new FontData();
    }
    public class FontData
    {
        public DefaultableBoolean Bold { get; set; }
        public DefaultableBoolean Italic { get; set; }
        public DefaultableBoolean Underline { get; set; }
        public string Name { get; set; }
        public float SizeInPoints { get; set; }
    }
}

namespace Infragistics.Win.UltraWinGrid
{
    using Infragistics.Win;

    public enum SupportDataErrorInfo { None, RowsOnly, CellsOnly, RowsAndCells }
    public enum HeaderClickAction { Default, Select, SortSingle, SortMulti, ExternalSortSingle, ExternalSortMulti }
    public enum Activation { AllowEdit, ActivateOnly, NoEdit, Disabled }
    public enum ChildRow { First, Last }

    public delegate void InitializeLayoutEventHandler(object sender, InitializeLayoutEventArgs e);
    public delegate void CellEventHandler(object sender, CellEventArgs e);
    public class InitializeLayoutEventArgs : EventArgs { public InitializeLayoutEventArgs(UltraGridLayout layout) { Layout = layout; } public UltraGridLayout Layout { get; } }
    public class CellEventArgs : EventArgs { public CellEventArgs(UltraGridCell cell) { Cell = cell; } public UltraGridCell Cell { get; } }

    public class UltraGridOverride
    {
        public string NullText { get; set; }
        public DefaultableBoolean AllowDelete { get; set; }
        public DefaultableBoolean AllowUpdate { get; set; }
        public DefaultableBoolean AllowAddNew { get; set; }
        public SupportDataErrorInfo SupportDataErrorInfo { get; set; }
        public HeaderClickAction HeaderClickAction { get; set; }
        public Appearance RowAppearance { get; set; } = new Appearance();
        public Appearance RowAlternateAppearance { get; set; } = new Appearance();
        public Appearance CellAppearance { get; set; } = new Appearance();
        public Appearance HeaderAppearance { get; set; } = new Appearance();
    }
    public class AddNewBox { public string Prompt { get; set; } public DefaultableBoolean Hidden { get; set; } }
    public class GroupByBox { public Appearance Appearance { get; set; } = new Appearance(); public bool Hidden { get; set; } public string Prompt { get; set; } }
    public class HeaderBase { public Appearance Appearance { get; set; } = new Appearance(); public string Caption { get; set; } }

    public class UltraGridColumn
    {
        public UltraGridColumn(string key) { Key = key; Header.Caption = key; }
        public string Key { get; }
        public int Index { get; internal set; }
        public UltraGridBand Band { get; internal set; }
        public bool Hidden { get; set; }
        public int Width { get; set; }
        public string Format { get; set; }
        public string NullText { get; set; }
        public Type DataType { get; set; } = typeof(object);
        public Activation CellActivation { get; set; }
        public Appearance CellAppearance { get; set; } = new Appearance();
        public HeaderBase Header { get; } = new HeaderBase();
        public object Tag { get; set; }
    }
    public class ColumnsCollection : IEnumerable<UltraGridColumn>
    {
        private readonly List<UltraGridColumn> _cols = new List<UltraGridColumn>();
        private readonly UltraGridBand _band;
        internal ColumnsCollection(UltraGridBand band) { _band = band; }
        public int Count => _cols.Count;
        public UltraGridColumn this[int i] => _cols[i];
        public UltraGridColumn this[string key] => _cols.FirstOrDefault(c => string.Equals(c.Key, key, StringComparison.OrdinalIgnoreCase));
        public bool Exists(string key) => this[key] != null;
        public UltraGridColumn Add(string key) { UltraGridColumn c = new UltraGridColumn(key) { Band = _band, Index = _cols.Count }; _cols.Add(c); return c; }
        public void Clear() => _cols.Clear();
        public IEnumerator<UltraGridColumn> GetEnumerator() => _cols.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
    public class UltraGridBand
    {
        public UltraGridBand(string key, int parentIndex) { Key = key; ParentIndex = parentIndex; Columns = new ColumnsCollection(this); }
        public string Key { get; }
        public int ParentIndex { get; }
        public int Index { get; internal set; }
        public ColumnsCollection Columns { get; }
        public HeaderBase Header { get; } = new HeaderBase();
        public bool Hidden { get; set; }
        public bool HeaderVisible { get; set; }
        public int MaxRows { get; set; }
        public UltraGridOverride Override { get; } = new UltraGridOverride();
    }
    public class BandsCollection : IEnumerable<UltraGridBand>
    {
        private readonly List<UltraGridBand> _bands = new List<UltraGridBand>();
        public int Count => _bands.Count;
        public UltraGridBand this[int i] => _bands[i];
        public UltraGridBand this[string key] => _bands.FirstOrDefault(b => b.Key == key);
        internal void Add(UltraGridBand b) { b.Index = _bands.Count; _bands.Add(b); }
        internal void Clear() => _bands.Clear();
        public IEnumerator<UltraGridBand> GetEnumerator() => _bands.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
    public class BandsSerializer { private readonly BandsCollection _bands; internal BandsSerializer(BandsCollection bands) { _bands = bands; } public void Add(UltraGridBand band) => _bands.Add(band); }

    public class UltraGridLayout
    {
        public UltraGridLayout() { BandsSerializer = new BandsSerializer(Bands); }
        public BandsCollection Bands { get; } = new BandsCollection();
        public BandsSerializer BandsSerializer { get; }
        public UltraGridOverride Override { get; } = new UltraGridOverride();
        public Appearance Appearance { get; set; } = new Appearance();
        public Appearance CaptionAppearance { get; set; } = new Appearance();
        public DefaultableBoolean CaptionVisible { get; set; }
        public UIElementBorderStyle BorderStyle { get; set; }
        public UIElementBorderStyle BorderStyleCaption { get; set; }
        public AddNewBox AddNewBox { get; } = new AddNewBox();
        public GroupByBox GroupByBox { get; } = new GroupByBox();
        public int MaxColScrollRegions { get; set; }
        public int MaxRowScrollRegions { get; set; }
    }

    public class UltraGridCell
    {
        public UltraGridCell(UltraGridRow row, UltraGridColumn column) { Row = row; Column = column; }
        public UltraGridRow Row { get; }
        public UltraGridColumn Column { get; }
        public object Value { get => Row.GetValue(Column); set => Row.SetValue(Column, value); }
        public object OriginalValue => Row.GetOriginalValue(Column);
        public object Tag { get => Row.GetCellTag(Column); set => Row.SetCellTag(Column, value); }
        public string Text => Value?.ToString() ?? "";
        public Appearance Appearance { get; set; } = new Appearance();
        public Activation Activation { get; set; }
    }
    public class CellsCollection : IEnumerable<UltraGridCell>
    {
        private readonly UltraGridRow _row;
        internal CellsCollection(UltraGridRow row) { _row = row; }
        public int Count => _row.Band?.Columns.Count ?? 0;
        public UltraGridCell this[int i] => new UltraGridCell(_row, _row.Band.Columns[i]);
        public UltraGridCell this[string key] => new UltraGridCell(_row, _row.Band.Columns[key]);
        public UltraGridCell this[UltraGridColumn c] => new UltraGridCell(_row, c);
        public IEnumerator<UltraGridCell> GetEnumerator() { for (int i = 0; i < Count; i++) yield return this[i]; }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
    public class UltraGridRow
    {
        private readonly List<UltraGridRow> _children = new List<UltraGridRow>();
        public UltraGridRow(UltraGridBand band, object listObject) { Band = band; ListObject = listObject; Cells = new CellsCollection(this); }
        public UltraGridBand Band { get; }
        public object ListObject { get; }
        public CellsCollection Cells { get; }
        public int Index { get; internal set; }
        public UltraGridRow ParentRow { get; internal set; }
        public bool Hidden { get; set; }
        public bool Selected { get; set; }
        public bool Expanded { get; set; }
        public Appearance Appearance { get; set; } = new Appearance();
        public Activation Activation { get; set; }
        public object Tag { get; set; }
        public bool HasChild() => _children.Count > 0;
        private Dictionary<UltraGridColumn, object> _cellTags;
        internal object GetCellTag(UltraGridColumn c) => _cellTags != null && c != null && _cellTags.TryGetValue(c, out object t) ? t : null;
        internal void SetCellTag(UltraGridColumn c, object t) => (_cellTags ??= new Dictionary<UltraGridColumn, object>())[c] = t;
        internal object GetOriginalValue(UltraGridColumn c) { System.Data.DataRow dr = (ListObject as System.Data.DataRowView)?.Row ?? ListObject as System.Data.DataRow; return dr != null && c != null && dr.Table.Columns.Contains(c.Key) && dr.HasVersion(System.Data.DataRowVersion.Original) ? dr[c.Key, System.Data.DataRowVersion.Original] : GetValue(c); }
        internal List<UltraGridRow> Siblings { get; set; }
        public bool HasNextSibling(bool spanBands) => Siblings != null && Index < Siblings.Count - 1;
        public UltraGridRow GetSibling(SiblingRow which, bool spanBands)
        {
            List<UltraGridRow> sib = Siblings;
            if (sib == null) return null;
            switch (which) { case SiblingRow.First: return sib[0]; case SiblingRow.Last: return sib[sib.Count - 1]; case SiblingRow.Next: return Index + 1 < sib.Count ? sib[Index + 1] : null; default: return Index > 0 ? sib[Index - 1] : null; }
        }
        public UltraGridRow GetChild(ChildRow which) => _children.Count == 0 ? null : which == ChildRow.First ? _children[0] : _children[_children.Count - 1];
        public void Delete() { ((ListObject as System.Data.DataRowView)?.Row ?? ListObject as System.Data.DataRow)?.Delete(); Siblings?.Remove(this); Selected = false; }
        internal void AddChild(UltraGridRow r) { r.ParentRow = this; r.Index = _children.Count; r.Siblings = _children; _children.Add(r); }
        internal object GetValue(UltraGridColumn c) => ListObject is System.Data.DataRowView v && c != null && v.Row.Table.Columns.Contains(c.Key) ? v[c.Key] : ListObject is System.Data.DataRow dr && c != null && dr.Table.Columns.Contains(c.Key) ? dr[c.Key] : null;
        internal void SetValue(UltraGridColumn c, object value) { if (ListObject is System.Data.DataRowView v) v[c.Key] = value ?? DBNull.Value; else if (ListObject is System.Data.DataRow dr) dr[c.Key] = value ?? DBNull.Value; }
    }
    public enum SiblingRow { First, Last, Next, Previous }
    public class RowsCollection : IEnumerable<UltraGridRow>
    {
        private readonly List<UltraGridRow> _rows = new List<UltraGridRow>();
        public int Count => _rows.Count;
        public UltraGridRow this[int i] => _rows[i];
        internal void Add(UltraGridRow r) { r.Index = _rows.Count; r.Siblings = _rows; _rows.Add(r); }
        internal void Clear() => _rows.Clear();
        public IEnumerator<UltraGridRow> GetEnumerator() => _rows.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
    public class SelectedRowsCollection : IEnumerable<UltraGridRow>
    {
        private readonly List<UltraGridRow> _rows = new List<UltraGridRow>();
        public int Count => _rows.Count;
        public UltraGridRow this[int i] => _rows[i];
        public void Add(UltraGridRow r) { if (!_rows.Contains(r)) _rows.Add(r); }
        public void Clear() => _rows.Clear();
        public IEnumerator<UltraGridRow> GetEnumerator() => _rows.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
    public class Selected { public SelectedRowsCollection Rows { get; } = new SelectedRowsCollection(); }

    public class UltraGrid : Control, ISupportInitialize
    {
        private object _dataSource;
        public UltraGridLayout DisplayLayout { get; } = new UltraGridLayout();
        public RowsCollection Rows { get; } = new RowsCollection();
        public Selected Selected { get; } = new Selected();
        public UltraGridRow ActiveRow { get; set; }
        public UltraGridCell ActiveCell { get; set; }
        public DefaultableBoolean UseOsThemes { get; set; }
        public bool SupportThemes { get; set; } = true;
        public string DataMember { get; set; }
        public object DataSource { get => _dataSource; set { _dataSource = value; Rebind(); } }
        public void SetDataBinding(object dataSource, string dataMember) { DataMember = dataMember; DataSource = dataSource; }
        private void Rebind()
        {
            DisplayLayout.Bands.Clear(); Rows.Clear(); Selected.Rows.Clear();
            System.Data.DataTable table = _dataSource as System.Data.DataTable;
            if (table == null && _dataSource is System.Data.DataSet ds) table = string.IsNullOrEmpty(DataMember) ? (ds.Tables.Count > 0 ? ds.Tables[0] : null) : ds.Tables[DataMember];
            if (table == null && _dataSource is System.Data.DataView dv) table = dv.Table;
            if (table == null && _dataSource is System.Data.DataViewManager dvm && dvm.DataSet != null) table = string.IsNullOrEmpty(DataMember) ? dvm.DataSet.Tables.Cast<System.Data.DataTable>().FirstOrDefault(t => t.ParentRelations.Count == 0) : dvm.DataSet.Tables[DataMember];
            if (table != null)
            {
                AddBand(table, -1, null, null);
            }
            InitializeLayout?.Invoke(this, new InitializeLayoutEventArgs(DisplayLayout));
        }
        private void AddBand(System.Data.DataTable table, int parentIndex, UltraGridRow parentRow, System.Data.DataRelation rel)
        {
            UltraGridBand band = DisplayLayout.Bands[table.TableName];
            if (band == null) { band = new UltraGridBand(table.TableName, parentIndex); foreach (System.Data.DataColumn c in table.Columns) band.Columns.Add(c.ColumnName).DataType = c.DataType; DisplayLayout.Bands.Add(band); }
            IEnumerable<System.Data.DataRow> rows = parentRow == null ? table.Rows.Cast<System.Data.DataRow>() : ((System.Data.DataRow)parentRow.ListObject).GetChildRows(rel);
            foreach (System.Data.DataRow dr in rows)
            {
                UltraGridRow row = new UltraGridRow(band, dr);
                if (parentRow == null) Rows.Add(row); else parentRow.AddChild(row);
                foreach (System.Data.DataRelation child in table.ChildRelations) AddBand(child.ChildTable, band.Index, row, child);
            }
        }
        public void BeginInit() { }
        public void EndInit() { }
        public event InitializeLayoutEventHandler InitializeLayout;
        public event CellEventHandler ClickCellButton, AfterCellUpdate, CellChange;
    }
}

namespace Infragistics.Win.UltraWinGrid.Rendering
{
    // The product names this namespace in a using line only.
    internal static class RenderingNamespace { }
}
