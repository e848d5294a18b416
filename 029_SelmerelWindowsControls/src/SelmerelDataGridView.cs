using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using Selmerel.IDE;

namespace Selmerel.WindowsControls
{
	/// <summary>
	/// The designer's WinForms grid: optional row numbers and null text, a popup menu on right click,
	/// and column widths kept under MRUTag.
	/// </summary>
	public class SelmerelDataGridView : DataGridView
	{
		private string _MRUTag;
		private bool _DisplayNullValues;
		private GridLayoutProperties _GridLayoutProperties = new GridLayoutProperties();

		public SelmerelDataGridView()
		{
			RowPostPaint += SelmerelDataGridView_RowPostPaint;
			ColumnWidthChanged += (s, e) => SaveToDefault();
			Sorted += (s, e) => SaveToDefault();
		}

		/// <summary>
		/// Raised on a right click over the grid.
		/// </summary>
		public event MouseEventHandler PopupMenuRequested;

		/// <summary>
		/// Setting the tag applies the layout stored under it; an empty tag neither loads nor saves.
		/// </summary>
		public string MRUTag
		{
			get => _MRUTag;
			set
			{
				_MRUTag = value;
				if (!string.IsNullOrWhiteSpace(_MRUTag))
					ApplyGridLayoutProperties(DefaultManager.GetDefault(_MRUTag));
			}
		}

		public bool DisplayNullValues
		{
			get => _DisplayNullValues;
			set
			{
				_DisplayNullValues = value;
				DefaultCellStyle.NullValue = _DisplayNullValues ? "[NULL]" : null;
			}
		}

		public bool DisplayRowNumbers { get; set; }

		public bool DisplayDeleteCommand { get; set; } = true;

		/// <summary>
		/// The cell under the last right click; null when the click hit no cell.
		/// </summary>
		public DataGridViewCell LastRightClickCell { get; private set; }

		public PopupMenuBase GetPopupMenu()
		{
			return new SelmerelDataGridWpfMenuBuilder().BuildGridContextMenu(DisplayDeleteCommand);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (e.Button == MouseButtons.Right)
			{
				var hit = HitTest(e.X, e.Y);
				LastRightClickCell = hit.RowIndex >= 0 && hit.ColumnIndex >= 0 ? this[hit.ColumnIndex, hit.RowIndex] : null;
				PopupMenuRequested?.Invoke(this, e);
			}
		}

		private void SelmerelDataGridView_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
		{
			if (!DisplayRowNumbers || !RowHeadersVisible)
				return;
			TextRenderer.DrawText(e.Graphics, (e.RowIndex + 1).ToString(), RowHeadersDefaultCellStyle.Font ?? Font,
				new System.Drawing.Rectangle(e.RowBounds.Left, e.RowBounds.Top, RowHeadersWidth, e.RowBounds.Height),
				RowHeadersDefaultCellStyle.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Right);
		}

		/// <summary>
		/// Applies column widths and sort from a layout XML; one that is empty, unreadable or made for
		/// another column count is ignored.
		/// </summary>
		public void ApplyGridLayoutProperties(string uiLayoutXMLString)
		{
			if (string.IsNullOrEmpty(uiLayoutXMLString))
				return;
			GridLayoutProperties layout;
			try
			{
				layout = (GridLayoutProperties)new XmlSerializer(typeof(GridLayoutProperties)).Deserialize(new StringReader(uiLayoutXMLString));
			}
			catch (Exception)
			{
				return;
			}
			if (layout == null || layout.ColumnWidths.Count != Columns.Count)
				return;
			_GridLayoutProperties = layout;
			for (int i = 0; i < Columns.Count; i++)
			{
				if (layout.ColumnWidths[i] > 5)
					Columns[i].Width = layout.ColumnWidths[i];
			}
		}

		public string GetGridLayoutPropertiesXML()
		{
			_GridLayoutProperties.ColumnWidths.Clear();
			foreach (DataGridViewColumn column in Columns)
				_GridLayoutProperties.ColumnWidths.Add(column.Width);
			_GridLayoutProperties.SortedByColumnIndex = SortedColumn?.Index ?? -1;
			var writer = new StringWriter();
			new XmlSerializer(typeof(GridLayoutProperties)).Serialize(writer, _GridLayoutProperties);
			return writer.ToString();
		}

		private void SaveToDefault()
		{
			if (!string.IsNullOrEmpty(MRUTag))
				DefaultManager.SetDefault(MRUTag, GetGridLayoutPropertiesXML());
		}
	}
}
