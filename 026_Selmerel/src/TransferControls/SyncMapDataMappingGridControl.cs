/*
 * Shows each field of a sync entity's destination layout in a four-column grid: status icon, field
 * name, data type and the map assigned to it. SetEntity or RebuildControls rebuilds the columns
 * and then refills the rows. With no source entity the destination fields are listed read-only.
 * Otherwise FillFields pairs each field with the entity map named "<entity>.<field>" and decides
 * whether the field can be written. The _Refresh flag mutes SelectionChanged while rows are
 * rebuilt, so OnFieldSelectionChanged fires only for user selections and once after a successful
 * refill. _SelectedRow carries the last selected position across refills.
 */
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System;
using System.Windows.Forms;
using System.Linq;
using System.Drawing;


namespace Selmerel.TransferControls
{
    public class SyncMapDataMappingGridControl : SyncSettingsControlBase
    {
        /// <summary>
        /// Handlers receive the MappingFieldsData stored in the Tag of the newly current row; after
        /// a refill the argument can be null.
        /// </summary>
        public delegate void FieldSelectionChanged(MappingFieldsData map);

        private DataModelEntitySync _Entity;
        /// <summary>
        /// Index of the last row the user selected. Each refill tries to select it again.
        /// </summary>
        private int _SelectedRow;
        /// <summary>
        /// Built anew on each successful FillFields; GetMapType uses it to classify a map's source.
        /// </summary>
        private MapUiController _UiController;
        private System.ComponentModel.IContainer components;
        private SelmerelDataGridView dataGridViewMaps;
        private ToolTip toolTip1;
        public event FieldSelectionChanged OnFieldSelectionChanged;
        
        /// <summary>
        /// Set from the current row's Tag on each user selection and after each successful
        /// FillFields.
        /// </summary>
        public MappingFieldsData FieldsData { get; set; }

        public SyncMapDataMappingGridControl()
        {
            InitializeComponent();
            // Cell tooltips are off in the grid, so CellMouseEnter copies each cell's ToolTipText
            // into toolTip1 by hand.
            dataGridViewMaps.SelectionChanged += DataGridViewMaps_SelectionChanged;
            dataGridViewMaps.CellMouseEnter += dataGridViewMaps_CellMouseEnter;
        }

        public void SetEntity(DataModelEntitySync entity)
        {
            _Entity = entity;
            RebuildControls();
        }

        public void ClearGrid()
        {
            // Clearing rows can raise SelectionChanged. The flag stops that from being passed on
            // as a user selection.
            _Refresh = true;
            dataGridViewMaps.Rows.Clear();
            _Refresh = false;
        }

        public void RebuildControls()
        {
            // The columns must exist first, because each row is added as a four-value array in
            // column order: icon, name, type, map.
            BuildFieldsColumns();
            RefreshControls();
        }

        /// <summary>
        /// Updates only the icon, tooltip and map text of the current row, for example after its
        /// map was edited, without rebuilding the grid.
        /// </summary>
        public void RefreshCurrentRow()
        {
            if (dataGridViewMaps.CurrentRow == null)
            {
                return;
            }

            MappingFieldsData fieldData = (MappingFieldsData)dataGridViewMaps.CurrentRow.Tag;
            // The map is looked up by its full name. For entity "Orders" and field "Total" that is
            // "Orders.Total"; if none matches, the icon and map text are cleared.
            DataModelFieldMap map = _Entity.Maps.FirstOrDefault(m => m.Name == (_Entity.Name + "." + fieldData.Name));

            MapTypeInfo mapTypeInfo = GetMapType(map, fieldData);
            string newName = map?.ToString();
            dataGridViewMaps.CurrentRow.Cells[0].Value = mapTypeInfo?.Icon;
            SetMappingTooltip(mapTypeInfo,dataGridViewMaps.CurrentRow.Index);
            dataGridViewMaps.CurrentRow.Cells[3].Value = newName;
        }


        private void dataGridViewMaps_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {

            // A -1 index marks a header cell, which has no tooltip text to show.
            if (e.ColumnIndex < 0 || e.RowIndex < 0)
                return;
           string temp = "";
            // A cell with no value shows no tooltip, even if ToolTipText is set on it.
            if(dataGridViewMaps.Rows[e.RowIndex].Cells[e.ColumnIndex].Value != null)
           temp = dataGridViewMaps.Rows[e.RowIndex].Cells[e.ColumnIndex].ToolTipText;
            toolTip1.SetToolTip(dataGridViewMaps, temp);
        }

        private void SetMappingTooltip(MapTypeInfo mapType,int index)
        {
            if (dataGridViewMaps == null)
            {
                return;
            }

            // A null or empty Error clears the tooltip on the icon cell.
            dataGridViewMaps.Rows[index].Cells[0].ToolTipText =
                string.IsNullOrEmpty(mapType?.Error) ? "" : mapType.Error;
        }

        private void DataGridViewMaps_SelectionChanged(object sender, EventArgs e)
        {
            if (_Refresh)
            {
                return;
            }

            // Rows without a Tag are ignored, so every published selection carries field data.
            if (dataGridViewMaps.CurrentRow?.Tag == null)
            {
                return;
            }

            _SelectedRow = dataGridViewMaps.CurrentRow.Index;
            FieldsData = (MappingFieldsData)dataGridViewMaps.CurrentRow.Tag;

            OnFieldSelectionChanged?.Invoke(FieldsData);
        }

        private void BuildFieldsColumns()
        {
            // Columns are dropped and recreated, so any sort or width the user set is lost.
            dataGridViewMaps.Columns.Clear();

            var imageColumn = new DataGridViewImageColumn()
            {
                SortMode = DataGridViewColumnSortMode.Automatic,
                Width = 32,
                DefaultCellStyle = {NullValue = null}
            };
            dataGridViewMaps.Columns.Add(imageColumn);

            var fieldColumn = new DataGridViewTextBoxColumn()
            {
                Name = "Field",
                SortMode = DataGridViewColumnSortMode.Automatic,
                Width = 176
            };
            dataGridViewMaps.Columns.Add(fieldColumn);

            fieldColumn = new DataGridViewTextBoxColumn()
            {
                Name = "Data Type",
                SortMode = DataGridViewColumnSortMode.Automatic,
                Width = 80
            };
            dataGridViewMaps.Columns.Add(fieldColumn);

            fieldColumn = new DataGridViewTextBoxColumn()
            {
                Name = "Map",
                SortMode = DataGridViewColumnSortMode.Automatic,
                Width = 288,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
            };
            dataGridViewMaps.Columns.Add(fieldColumn);
        }

        protected override void RefreshControls()
        {
            // While _Refresh is true, SelectionChanged events are ignored. Every path clears it
            // before returning.
            _Refresh = true;
            if (_Entity != null)
            {
                // With no source entity nothing can be mapped. A named entity still has its
                // destination fields listed read-only, and an unnamed one leaves the grid as it
                // was.
                if (string.IsNullOrEmpty(_Entity.SourceEntity))
                {
                    if (!string.IsNullOrEmpty(_Entity.Name))
                    {
                        FillDestinationFieldsAsReadOnly();
                    }
                    _Refresh = false;
                    return;
                }

                if (FillFields())
                {
                    // After a refill, listeners are told which row ended up current. The value is
                    // null when the grid has no current row.
                    FieldsData = (MappingFieldsData) dataGridViewMaps.CurrentRow?.Tag;
                    OnFieldSelectionChanged?.Invoke(FieldsData);
                }
            }
            _Refresh = false;
        }

        private void FillDestinationFieldsAsReadOnly()
        {
            dataGridViewMaps.Rows.Clear();

            // Without a destination model the grid stays empty.
            if (SyncSettings?.DestinationDataModel == null)
            {
                return;
            }

            LayoutFieldList listOfFields = SyncSettings.GetTargetLayout(_Entity.Name)?.Fields;

            if (listOfFields != null && listOfFields.Count > 0)
            {
                // All rows share one disabled icon and one message, because no field in this list
                // can be written.
                Image mapTypeImage = IconManager.GetImage(Localizable.Images.EditDisabled);

                string errorMessage = Localizable.Strings.WriteDisabled;

                foreach (BaseField field in listOfFields)
                {
                    MappingFieldsData fieldData = new MappingFieldsData
                    {
                        Name = field.Name,
                        DataType = field.DataType,
                        CanWrite = false
                    };

                    var mapType = new MapTypeInfo(mapTypeImage, errorMessage);
                    int index = dataGridViewMaps.Rows.Add(new object[]
                    {
                        mapType.Icon, field.Name,
                        field.DataType, string.Empty
                    });

                    SetMappingTooltip(mapType, index);                    
                    dataGridViewMaps.Rows[index].ReadOnly = true;
                    dataGridViewMaps.Rows[index].Tag = fieldData;
                }
            }

            // A remembered index past the end, for example 5 when only 3 rows came back, leaves
            // the grid's default selection in place.
            if (_SelectedRow >= dataGridViewMaps.RowCount)
            {
                return;
            }

            if (dataGridViewMaps.CurrentRow != null)
            {
                dataGridViewMaps.CurrentRow.Selected = false;
            }

            dataGridViewMaps.Rows[_SelectedRow].Selected = true;
            dataGridViewMaps.CurrentCell = dataGridViewMaps.Rows[_SelectedRow].Cells[0];
        }

        private bool FillFields()
        {
            dataGridViewMaps.Rows.Clear();
            LayoutFieldList listLayoutFields;

            try
            {
                // With no destination model, the read-only fill runs, finds no model, and leaves
                // the grid empty; false keeps RefreshControls from publishing a selection.
                if (SyncSettings?.DestinationDataModel == null)
                {
                    FillDestinationFieldsAsReadOnly();
                    return false;
                }

                _UiController = new MapUiController(
                    SyncSettings.SourceDataModel?.GetMetaObjectTree(_Entity.SourceEntity),
                    SyncSettings.DestinationDataModel?.GetMetaObjectTree(_Entity.Name),
                    _Entity.Maps);
            }
            catch (DbModelException)
            {
                return false;
            }
            catch (DbProviderException)
            {
                return false;
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(ex);
                return false;
            }
            
            var prepareLayout = SyncSettings.GetTargetLayout(_Entity.Name);
            if (prepareLayout == null)
                return false;
            
            listLayoutFields = prepareLayout.Fields;  
            
            // When the layout is a DbLayout, its Fields are read through that type.
            if (prepareLayout is DbLayout dbLayout)
            {
                listLayoutFields = dbLayout.Fields;
            }

            if (listLayoutFields != null)
            {
                foreach (BaseField field in listLayoutFields)
                {
                    var fieldData = new MappingFieldsData();

                    DataModelFieldMap map = _Entity.Maps.FirstOrDefault(m => m.Name == (_Entity.Name + "." + field.Name));

                    if (map != null)
                    {
                        fieldData.FieldMap = map;
                    }

                    fieldData.Name = field.Name;
                    fieldData.DataType = field.DataType;

                    // Database tables and views take writability from the layout field, and
                    // system-generated columns are never writable. Every other destination type
                    // treats each field as writable.
                    if (_Entity.DestinationType == DataModelEntitySyncDestType.DbTable
                        || _Entity.DestinationType == DataModelEntitySyncDestType.DbView)
                    {
                        fieldData.CanWrite = field.CanWrite;

                        if (field is DbLayoutField dbField
                            && dbField.IsSystemGenerated)
                        {
                            fieldData.CanWrite = false;
                        }
                    }
                    else
                    {
                        fieldData.CanWrite = true;
                    }

                    MapTypeInfo mapType = GetMapType(map, fieldData);
                    // Fields that cannot be written show no map text, even when a map exists for
                    // them.
                    string mapName = fieldData.CanWrite ? map?.ToString() : string.Empty;
                    int index = dataGridViewMaps.Rows.Add(new object[]
                    {
                        mapType.Icon, field.Name,
                        field.DataType, mapName
                    });

                    SetMappingTooltip(mapType,index);
                    
                    // A field that cannot be written loses its map. The row's FieldMap is cleared,
                    // and the map is also removed from the entity's Maps, so the entity itself
                    // changes, not just the display.
                    if (!fieldData.CanWrite)
                    {
                        dataGridViewMaps.Rows[index].ReadOnly = true;
                        fieldData.FieldMap = null;

                        if (map != null)
                        {
                            _Entity.Maps.Remove(map);
                        }
                    }

                    dataGridViewMaps.Rows[index].Tag = fieldData;
                }
            }
            
            // Returns true even when the remembered row is gone; only the restore of the selection
            // is skipped.
            if (_SelectedRow >= dataGridViewMaps.RowCount)
            {
                return true;
            }

            if (dataGridViewMaps.CurrentRow != null)
            {
                dataGridViewMaps.CurrentRow.Selected = false;
            }

            dataGridViewMaps.Rows[_SelectedRow].Selected = true;
            dataGridViewMaps.CurrentCell = dataGridViewMaps.Rows[_SelectedRow].Cells[0];
            return true;
        }

        /// <summary>
        /// Order of checks: a field that cannot be written gets the disabled icon and message; a
        /// mapped field gets an icon for its map type; an unmapped field gets no icon and no error.
        /// A null fieldData does not count as unwritable, because the lifted comparison gives
        /// false.
        /// </summary>
        private MapTypeInfo GetMapType(DataModelFieldMap map, MappingFieldsData fieldData)
        {
            Image image = null;
            string errorMessage = null;
            if (fieldData?.CanWrite == false)
            {
                image = IconManager.GetImage(Localizable.Images.EditDisabled);
                errorMessage = Localizable.Strings.WriteDisabled;
            }
            else if (map!=null)
            {
                try
                {
                    // Map types not listed here leave the icon null and set no error.
                    switch (_UiController.GetMapType(map.Source))
                    {
                        case DataModelMapType.Direct:
                            image = IconManager.GetImage(Localizable.Images.fieldToField16);
                            break;
                        case DataModelMapType.Constant:
                            image = IconManager.GetImage(Localizable.Images.constant16);
                            break;
                        case DataModelMapType.Expression:
                            image = IconManager.GetImage(Localizable.Images.Function16);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // When the map source cannot be classified, the row gets this icon and the
                    // exception text becomes its tooltip.
                    image = IconManager.GetImage(Localizable.Images.Execute16);
                    errorMessage = ex.Message;
                }
            }
            
            return new MapTypeInfo(image,errorMessage);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The grid is read-only and its own cell tooltips are off; tooltips come from toolTip1
        /// through CellMouseEnter.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            DataGridViewCellStyle alternatingRowsCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle columnHeadersCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle defaultCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowHeadersCellStyle = new DataGridViewCellStyle();
            dataGridViewMaps = new SelmerelDataGridView();
            toolTip1 = new ToolTip(components);
            ((System.ComponentModel.ISupportInitialize)dataGridViewMaps).BeginInit();
            SuspendLayout();
            // 
            // dataGridViewMaps
            // 
            dataGridViewMaps.AllowUserToAddRows = false;
            dataGridViewMaps.AllowUserToDeleteRows = false;
            dataGridViewMaps.AllowUserToResizeRows = false;
            alternatingRowsCellStyle.BackColor = Color.WhiteSmoke;
            dataGridViewMaps.AlternatingRowsDefaultCellStyle = alternatingRowsCellStyle;
            dataGridViewMaps.BackgroundColor = SystemColors.Window;
            dataGridViewMaps.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            columnHeadersCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            columnHeadersCellStyle.BackColor = SystemColors.Control;
            columnHeadersCellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            columnHeadersCellStyle.ForeColor = SystemColors.WindowText;
            columnHeadersCellStyle.SelectionBackColor = SystemColors.Highlight;
            columnHeadersCellStyle.SelectionForeColor = SystemColors.HighlightText;
            columnHeadersCellStyle.WrapMode = DataGridViewTriState.False;
            dataGridViewMaps.ColumnHeadersDefaultCellStyle = columnHeadersCellStyle;
            dataGridViewMaps.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            defaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            defaultCellStyle.BackColor = SystemColors.Window;
            defaultCellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            defaultCellStyle.ForeColor = SystemColors.ControlText;
            defaultCellStyle.NullValue = null;
            defaultCellStyle.SelectionBackColor = SystemColors.Highlight;
            defaultCellStyle.SelectionForeColor = Color.White;
            defaultCellStyle.WrapMode = DataGridViewTriState.False;
            dataGridViewMaps.DefaultCellStyle = defaultCellStyle;
            dataGridViewMaps.DisplayDeleteCommand = true;
            dataGridViewMaps.DisplayNullValues = false;
            dataGridViewMaps.DisplayRowNumbers = false;
            dataGridViewMaps.Dock = DockStyle.Fill;
            dataGridViewMaps.GridColor = Color.LightGray;
            dataGridViewMaps.Location = new Point(0, 0);
            dataGridViewMaps.Margin = new Padding(3, 10, 3, 3);
            dataGridViewMaps.MRUTag = null;
            dataGridViewMaps.Name = "dataGridViewMaps";
            dataGridViewMaps.ReadOnly = true;
            dataGridViewMaps.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            rowHeadersCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            rowHeadersCellStyle.BackColor = SystemColors.Control;
            rowHeadersCellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            rowHeadersCellStyle.ForeColor = SystemColors.WindowText;
            rowHeadersCellStyle.SelectionBackColor = SystemColors.Highlight;
            rowHeadersCellStyle.SelectionForeColor = Color.White;
            rowHeadersCellStyle.WrapMode = DataGridViewTriState.True;
            dataGridViewMaps.RowHeadersDefaultCellStyle = rowHeadersCellStyle;
            dataGridViewMaps.RowHeadersWidth = 38;
            dataGridViewMaps.ShowCellToolTips = false;
            dataGridViewMaps.Size = new Size(499, 280);
            dataGridViewMaps.TabIndex = 16;
            // 
            // SyncMapDataMappingGridControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(dataGridViewMaps);
            Name = "SyncMapDataMappingGridControl";
            Size = new Size(499, 280);
            Controls.SetChildIndex(dataGridViewMaps, 0);
            ((System.ComponentModel.ISupportInitialize)dataGridViewMaps).EndInit();
            ResumeLayout(false);
        }
    }

    /// <summary>
    /// Pairs a grid row's status icon with its tooltip text. A null or empty Error means the row
    /// shows no tooltip.
    /// </summary>
    public class MapTypeInfo
    {
        public Image Icon { get; set; }
        public string Error { get; set; }

        public MapTypeInfo(Image icon, string error)
        {
            Icon = icon;
            Error = error;
        }
    }
}
