/*
 * Event arguments for adding or editing a grid row. They carry the column, the row and the column
 * index given to the single constructor. NewValue is always null, because that constructor is its
 * only setter.
 */
using System;

namespace Selmerel.WindowsControls
{
	/// <summary>
	/// Use when either adding or editing a row.
	/// </summary>
	public class EditGridRowEventArgs : EventArgs
	{
		private readonly EditorGridColumn _Column;
		private readonly int _ColumnIndex;
		private readonly object _NewValue;
		private readonly System.Windows.Forms.DataGridViewRow _Row;

		/// <summary>
		/// Use when editing.
		/// </summary>
		public EditGridRowEventArgs(EditorGridColumn editColumn, System.Windows.Forms.DataGridViewRow editRow, int columnIndex)
		{
			_Column = editColumn;
			_Row = editRow;
			_ColumnIndex = columnIndex;
			_NewValue = null;
		}

		public EditorGridColumn Column
		{
			get { return _Column; }
		}

        public System.Windows.Forms.DataGridViewRow Row
		{
			get { return _Row; }
		}
		public int ColumnIndex
		{
			get { return _ColumnIndex; }
		}

		public object NewValue
		{
			get { return _NewValue; }
		}
	}
}
