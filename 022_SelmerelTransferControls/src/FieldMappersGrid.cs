/*
 * Lists the destination fields of the current mapper's destination metadata, one row per element,
 * in a read-only, single-selection grid, and shows the field map attached to each field.
 * RefreshView rebuilds every row by walking the metadata tree, and each row's map type, details
 * and error text come from looking up its path string in the current mapping set's field mappers.
 * Selection flows both ways: picking a row sets MapViewManager.CurrentMapper, and MapViewManager
 * events reselect, re-render or rebuild rows. The path column is custom-painted with an icon
 * chosen from the map type text and a grey data-type suffix. The _Refreshing flag keeps selection
 * handling quiet while rows are rebuilt.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.Localization;



namespace Selmerel.TransferControls
{
	public class FieldMappersGrid : SelmerelDataGridView
	{
		private const string _MenuName = "FieldMappersGridPopupMenu";
		private const string _NullMenuName = "NullMapperGridPopupMenu";

		/// <summary>
		/// Source of the mapper, the current mapping set, the current mapper and every event this
		/// grid reacts to; it is set in the constructor and is needed by nearly every method.
		/// </summary>
		private MapViewManager _MapViewManager = null;
		/// <summary>
		/// The localized strings serve as both column name and header, and every cell lookup by
		/// name depends on these same values.
		/// </summary>
		private string _DataType = Localizable.Strings.DataType;
		private string _DestinationFieldPathColumn = Localizable.Strings.DestinationField;
		private string _MapDetails = Localizable.Strings.MapDetails;
		private string _MapType = Localizable.Strings.MapType;

		/// <summary>
		/// True while RefreshView clears and refills rows, so SelectionChanged neither pushes a
		/// mapper nor updates rows by stale indices.
		/// </summary>
		private bool _Refreshing = false;
		/// <summary>
		/// Index of the row selected before the current change, so it can be re-rendered once
		/// selection leaves it; -1 means none.
		/// </summary>
		private int _LastSelectedRow = -1;

		public MapViewManager MapViewManager
		{
			get { return _MapViewManager; }
			set { _MapViewManager = value; }
		}

		public ObjectPath SelectedDestinationPath
		{
			get
			{
				// Returns null when nothing is selected or when the selected path does not
				// validate against the destination metadata.
				if (this.SelectedRows.Count == 0)
				{
					return null;
				}

				ObjectPath destinationPath = new ObjectPath((string)this.SelectedRows[0].Cells[_DestinationFieldPathColumn].Value);

				if (destinationPath.IsValid(this.MapViewManager.Mapper.DestinationPath.Meta))
				{
					return destinationPath;
				}

				return null;
			}
		}

		public ObjectPath SelectedSourcePath
		{
			get { return null; }
		}

		/// <summary>
		/// Grid behaviour is configured first; columns and event hooks are added only outside
		/// design mode.
		/// </summary>
		public FieldMappersGrid(MapViewManager mappingEditorControl)
		{
			this._MapViewManager = mappingEditorControl;

			this.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.AllowUserToAddRows = false;
			this.AllowUserToDeleteRows = false;
			this.MultiSelect = false;
			this.ReadOnly = true;

			this.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.DefaultCellStyle.WrapMode = DataGridViewTriState.False;

			if (this.DesignMode) return;

			BuildGrid();
			this.SelectionChanged += FieldMappersGrid_SelectionChanged;
			AddMapViewManagerDelegates();
		}

		protected override void OnCellMouseClick(DataGridViewCellMouseEventArgs e)
		{
			// A right single click on a data row selects that row first. With MultiSelect off,
			// this deselects the others and, through the SelectionChanged handler, updates
			// CurrentMapper before PopUpMenu checks it.
			if ((e.Button == MouseButtons.Right) && e.RowIndex >= 0 && e.Clicks == 1)
			{
				this.Rows[e.RowIndex].Selected = true;
				PopUpMenu();
			}

			base.OnCellMouseClick(e);
		}

		private void BuildGrid()
		{
			// Column order matters: OnCellPainting reads index 1 as the destination path and index
			// 2 as the data type.
			this.Columns.Add(_MapType, _MapType);
			this.Columns.Add(_DestinationFieldPathColumn, _DestinationFieldPathColumn);
			this.Columns.Add(_DataType, _DataType);
			this.Columns.Add(_MapDetails, _MapDetails);

			// Hidden for this implimentation
			//
			this.Columns[_MapType].Visible = false;
			this.Columns[_DataType].Visible = false;
		}

		protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
		{
			// Use this callback to specify custom values painting
			//
			if (e.RowIndex < 0 || e.ColumnIndex != 1)// couldn't find a better constant for mapped field name than 1
			{
				base.OnCellPainting(e);
				return;

			}

			// Paint cell background. ClipBounds gives back the area yiolding optimal rendering
			// without invalidating and repainting
			//
			e.Paint(e.ClipBounds, DataGridViewPaintParts.Background | DataGridViewPaintParts.Border |
				DataGridViewPaintParts.ContentBackground | DataGridViewPaintParts.ErrorIcon |
				DataGridViewPaintParts.Focus | DataGridViewPaintParts.SelectionBackground);

			// Create brush to paint background
			//
			using (SolidBrush brush = new SolidBrush(e.CellStyle.BackColor))
			{
				using (Brush gridBrush = new SolidBrush(this.GridColor))
				{
					// Create pen
					//
					using (Pen gridLinePen = new Pen(gridBrush))
					{
						// Get image that indicates mappings status
						//
						Icon statusImageIcon = this.GetStatusImageIcon(this.Rows[e.RowIndex]);
						// Draw status image left-aligned
						//
						e.Graphics.DrawIcon(statusImageIcon, e.CellBounds.X, e.CellBounds.Y + 2);

						// With a null value only the background and the icon are drawn.
						if (e.Value != null)
						{
							// Draw value text
							//
							var valueText = e.Value.ToString();
							var valueSize = e.Graphics.MeasureString(valueText, e.CellStyle.Font);
							// Selected rows draw white text to stay readable on the selection
							// background.
							var selected = (e.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected;
							var format = new StringFormat(StringFormatFlags.NoWrap);
							format.Alignment = StringAlignment.Near;
							format.LineAlignment = StringAlignment.Center;
							format.Trimming = StringTrimming.EllipsisCharacter;

							// The text starts 20 px to the right of the cell edge, leaving room
							// for the icon drawn at the left edge.
							e.Graphics.DrawString(
								valueText,
								e.CellStyle.Font,
								selected ? Brushes.White : Brushes.Black,
								new Rectangle(e.CellBounds.X + 20, e.CellBounds.Y, e.CellBounds.Width, e.CellBounds.Height),
								format);

							// Reads the hidden data type column by index; an empty type draws no
							// suffix.
							var typeText = (string)this[2, e.RowIndex].Value;

							if (!string.IsNullOrEmpty(typeText))
							{
								var typeFormat = new StringFormat(StringFormat.GenericDefault);
								typeFormat.LineAlignment = StringAlignment.Center;
								typeFormat.Alignment = StringAlignment.Near;

								// We do not want to overlay the text if the cell width is less than the size of our string.
								if (valueSize.Width + 20 <= e.CellBounds.Width)
								{
									e.Graphics.DrawString(
										$"({typeText})",
										e.CellStyle.Font,
										selected ? Brushes.White : Brushes.Gray,
										new RectangleF(
											e.CellBounds.Left + valueSize.Width + 20,
											e.CellBounds.Top,
											e.CellBounds.Width,
											e.CellBounds.Height),
										typeFormat);
								}
							}
						}
					}
				}
			}

			// Marking the event handled stops the default painting from drawing over the custom
			// output.
			e.Handled = true;
		}

		/// <summary>
		/// Modify and remove events re-render only the current mapper's row, while mapping set
		/// changes and record mapper replacement rebuild the whole grid.
		/// </summary>
		private void AddMapViewManagerDelegates()
		{
			MapViewManager.CurrentMapChanged += MapViewManager_CurrentMapChanged;
			MapViewManager.MapRemoved += MapViewManager_MapRemoved;
			MapViewManager.CurrentMapModified += MapViewManager_CurrentMapRefreshed;
			MapViewManager.MoveToNextMapper += MapViewManager_MoveToNextMapper;
			MapViewManager.MoveToPreviousMapper += MapViewManager_MoveToPreviousMapper;
			MapViewManager.CurrentMappingSetChanged += RefreshEventHandler;
			MapViewManager.RecordMapperReplaced += RefreshEventHandler;
		}

		/// <summary>
		/// Overridden with no body; this grid's context menu comes from PopUpMenu instead.
		/// </summary>
		protected override void ShowPopupMenu()
		{
		}

		private void PopUpMenu()
		{
			if (this.SelectedRows.Count == 0)
				return;

			PopupMenuBase menu;

			// When there is no current mapper, or it is a NullMapper, the reduced menu for
			// unmapped fields is shown.
			if (_MapViewManager.CurrentMapper == null || _MapViewManager.CurrentMapper is NullMapper)
			{
				menu = GetNullMapperPopUpMenu();
			}
			else
			{
				menu = GetMapperPopUpMenu();
			}

			menu.Show(this);
		}

		private PopupMenuBase GetMapperPopUpMenu()
		{
			MappingToolbarBuilder menuBuilder = new MappingToolbarBuilder(MapViewManager);
			return menuBuilder.BuildDestinationTreePopupMenu();
		}

		private PopupMenuBase GetNullMapperPopUpMenu()
		{
			var menuBuilder = new MappingToolbarBuilder(MapViewManager);
			return menuBuilder.BuildDestinationTreePopupMenuForNullMapper();
		}

		public void SetError(int rowIndex, IFieldMap map)
		{
			// A null map clears the row's error icon.
			if (map == null)
			{
				this.Rows[rowIndex].ErrorText = null;
				return;
			}

			// Create a new Verification Context and verify the mapper.
			var srcObject = this.MapViewManager.Mapper;
			// Verification runs in a context built over the whole mapper, and its error messages
			// are joined under one header, one per line; for example, two errors give
			// "header\r\nmsg1\r\nmsg2".
			var context = new MapperVerificationContext(srcObject);
			FieldMapperBase.VerifyMapper(context, (FieldMapperBase)map, -1, ContextType.Unknown);

			if (context.Errors.Count > 0)
			{
				string errorMessage = Localizable.Messages.ErrorsInMapVerification.Text;

				foreach (var message in context.Errors)
				{
					errorMessage += "\r\n" + message.Message;
				}

				this.Rows[rowIndex].ErrorText = errorMessage;
			}
			else
			{
				this.Rows[rowIndex].ErrorText = null;
			}
		}

		/// <summary>
		/// Updates the content of grid records without affecting selection or other position details
		/// required to do a full view refresh
		/// </summary>
		public void RefreshView()
		{
			this._Refreshing = true;

			if (MapViewManager.CurrentMappingSet == null || MapViewManager.Mapper == null)
				return;

			// Layout is suspended while many rows are added, then resumed once.
			this.SuspendLayout();
			this.Rows.Clear();
			// Indices from before the clear are meaningless, so the last-selected marker is reset.
			_LastSelectedRow = -1;

			if (this.MapViewManager.Mapper.DestinationPath != null)
				AddObject(this.MapViewManager.Mapper.DestinationPath.Meta);

			this.ResumeLayout();
			_Refreshing = false;

			// After a rebuild the current mapper's row is reselected; otherwise the first row is
			// selected and its mapper, if any, becomes current.
			if (MapViewManager.CurrentMapper != null)
			{
				SelectRow(MapViewManager.CurrentMapper);
			}
			else // Select the first row by default
			{
				if (this.Rows.Count <= 0)
					return;

				this.SelectRow(0);
				var mapper = GetRowMapper(0);

				if (mapper != null)
					MapViewManager.CurrentMapper = mapper;
			}
		}

		/// <summary>
		/// Rows come in depth-first order: the object's own elements, then each child subtree, then
		/// each referenced object's subtree.
		/// </summary>
		private void AddObject(IMetaObject meta)
		{
			foreach (IMetaElement element in meta.Elements)
			{
				// A blank row is added and the last row filled, so PopulateRow gets a row that
				// already has a valid index.
				this.Rows.Add();
				var row = this.Rows[this.Rows.Count - 1];
				PopulateRow(meta, element, row);
			}

			foreach (IMetaObject child in meta.Children)
			{
				AddObject(child);
			}

			foreach (IMetaObject record in meta.Referenced)
			{
				AddObject(record);
			}
		}

		private DataGridViewRow FindRow(string destinationPath)
		{
			// This is a linear scan comparing the path cell text; it returns null when no row
			// matches.
			foreach (DataGridViewRow row in Rows)
			{
				if (row.Cells[_DestinationFieldPathColumn].Value.ToString() == destinationPath)
				{
					return row;
				}
			}

			return null;
		}

		private void UpdateRow(string destinationPath)
		{
			var row = this.FindRow(destinationPath);
			UpdateRow(row.Index);
		}

		/// <summary>
		/// Looks up the row's mapper by its path string, writes the map type (empty when unmapped)
		/// and details (also empty for a NullMapper), refreshes the error text and invalidates the
		/// grid.
		/// </summary>
		private void UpdateRow(int index)
		{
			FieldMapperBase mapper = null;

			// Get mapper associated with the row.
			var path = this.Rows[index].Cells[_DestinationFieldPathColumn].Value.ToString();
			int mapIndex = this.MapViewManager.CurrentMappingSet.FieldMappers.IndexOf(path);

			if (mapIndex >= 0)
			{
				mapper = this.MapViewManager.CurrentMappingSet.FieldMappers[mapIndex];
			}
			else
			{
				mapper = null;
			}

			// verify the associated mapper and see if there's any error populate that error to 
			// row for error provider to display.
			//
			var currentRow = this.Rows[index];
			currentRow.Cells[_MapType].Value = mapper != null ? mapper.MapperType : string.Empty;

			currentRow.Cells[_MapDetails].Value = mapper != null && !(mapper is NullMapper) ? mapper.Detail : string.Empty;

			// Force repaint of the cell
			//
			currentRow.Cells[_DestinationFieldPathColumn].Value = currentRow.Cells[_DestinationFieldPathColumn].Value;

			SetError(currentRow.Index, mapper);

			Invalidate();
		}

		private void PopulateRow(IMetaObject meta, IMetaElement element, DataGridViewRow row)
		{
			// This path string is the key that FindRow, GetRowMapper and UpdateRow later match
			// against the field mappers.
			var i = ObjectPath.CreatePathString(meta.Name, element.Name);
			row.Cells[_DestinationFieldPathColumn].Value = i;
			row.Cells[_DataType].Value = element != null ? element.DataType.ToString() : string.Empty;

			// The map type, details and error are filled from the mapping set by the same path.
			UpdateRow(row.Index);
		}

		private void SelectRow(FieldMapperBase mapper)
		{
			// A null mapper selects the first row only when nothing is selected yet, leaving any
			// existing selection alone.
			if (mapper != null)
			{
				SelectRow(mapper.DestinationFieldPath);
			}
			else if (this.Rows.Count > 0 && this.SelectedRows.Count == 0)
			{
				this.Rows[0].Selected = true;
			}
		}

		private FieldMapperBase GetRowMapper(int index)
		{
			var row = this.Rows[index];
			return GetRowMapper(row);
		}

		/// <summary>
		/// Returns null for unmapped fields, so selecting such a row sets CurrentMapper to null.
		/// </summary>
		private FieldMapperBase GetRowMapper(DataGridViewRow row)
		{
			var path = row.Cells[_DestinationFieldPathColumn].Value.ToString();
			int mapIndex = this.MapViewManager.CurrentMappingSet.FieldMappers.IndexOf(path);

			return mapIndex >= 0 ? this.MapViewManager.CurrentMappingSet.FieldMappers[mapIndex] : null;
		}

		private void SelectRow(string selectedFieldName)
		{
			DataGridViewRow row = FindRow(selectedFieldName);

			if (row != null)
				row.Selected = true;
		}

		/// <summary>
		/// The index is clamped: -1 selects the first row and Count selects the last, so moving
		/// past either end stays put.
		/// </summary>
		private void SelectRow(int index)
		{
			if (this.Rows.Count == 0)
				return;

			if (index < 0)
				this.Rows[0].Selected = true;
			else if (index >= this.Rows.Count)
				this.Rows[this.Rows.Count - 1].Selected = true;
			else
				this.Rows[index].Selected = true;
		}

		public void SaveGridLayout()
		{
			this.SaveToDefault();
		}

		public void RestoreGridLayout()
		{
			this.ApplyDefaultLayout();
		}

		private Icon GetStatusImageIcon(DataGridViewRow row)
		{
			var cell = row.Cells[_MapType];

			// Matches fixed map type texts; any other value, including the empty text of unmapped
			// rows, gets the spacer icon.
			if ((string)cell.Value == "Field-to-Field")
			{
				return IconManager.GetIcon(Localizable.Images.fieldToField16);
			}

			if ((string)cell.Value == "Code Lookup")
			{
				return IconManager.GetIcon(Localizable.Images.lookup16);
			}

			if ((string)cell.Value == "Table Lookup")
			{
				return IconManager.GetIcon(Localizable.Images.databaselookup16);
			}

			if ((string)cell.Value == "Value")
			{
				return IconManager.GetIcon(Localizable.Images.constant16);
			}

			if ((string)cell.Value == "Expression")
			{
				return IconManager.GetIcon(Localizable.Images.Function16);
			}

			return IconManager.GetIcon(Localizable.Images.Spacer16);
		}

		private string GetStatusText(DataGridViewRow row)
		{
			var cell = row.Cells[_MapType];

			if (cell.Value == null)
				return "";

			return cell.Value.ToString();
		}

		private void MapViewManager_CurrentMapRefreshed(object sender, EventArgs e)
		{
			// Re-renders only the current mapper's row.
			this.UpdateRow(this.MapViewManager.CurrentMapper.DestinationFieldPath);
		}

		private void MapViewManager_MoveToPreviousMapper(object sender, EventArgs e)
		{
			// Move to the DestinationField(targetTree) only
			//
			if (this.SelectedRows.Count > 0 && this.MapViewManager.CurrentMapEditorView is GridMapEditorControl)
				SelectRow(this.SelectedRows[0].Index - 1);
		}

		private void MapViewManager_MoveToNextMapper(object sender, EventArgs e)
		{
			// Move to the DestinationField(targetTree) only
			//
			if (this.SelectedRows.Count > 0 && this.MapViewManager.CurrentMapEditorView is GridMapEditorControl)
				SelectRow(this.SelectedRows[0].Index + 1);
		}

		private void MapViewManager_CurrentMapChanged(object sender, EventArgs e)
		{
			SelectRow(this.MapViewManager.CurrentMapper);
		}

		private void RefreshEventHandler(object sender, EventArgs e)
		{
			RefreshView();
		}

		private void MapViewManager_MapRemoved(object sender, FieldMapEventArgs e)
		{
			// Updates the current mapper's row; the removed map in the event args is not used.
			this.UpdateRow(this.MapViewManager.CurrentMapper.DestinationFieldPath);
		}

		private void FieldMappersGrid_SelectionChanged(object sender, EventArgs e)
		{
			// Skipped during a rebuild, since rows are being cleared and re-added.
			if (this._Refreshing == true)
				return;

			// Re-renders the row being left so its type, details and error reflect edits made
			// while it was selected.
			if (_LastSelectedRow >= 0)
				this.UpdateRow(_LastSelectedRow);

			if (this.SelectedRows.Count == 0)
				return;

			var mapper = GetRowMapper(this.SelectedRows[0].Index);

			// CurrentMapper is set only when it differs, so a selection made from
			// CurrentMapChanged is not written back.
			if (this.MapViewManager.CurrentMapper != mapper)
				this.MapViewManager.CurrentMapper = mapper;

			// The new index is stored so this row can be re-rendered when selection next moves.
			_LastSelectedRow = this.SelectedRows[0].Index;
		}
	}
}
