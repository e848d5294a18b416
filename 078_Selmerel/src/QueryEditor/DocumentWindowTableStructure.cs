using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Selmerel.QueryEditor
{
	/// <summary>
	/// Performs the fetching and displaying of the metadata of the
	/// table in focus
	/// </summary>
	public class DocumentWindowTableStructure : DocumentWindowBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DocumentWindowTableStructure" /> class.
		/// </summary>
		public DocumentWindowTableStructure()
		{
			CurrentMode = "TableSchemaViewer";
			FileType = Localizable.Strings.DatabaseTableStructure;
		}

		/// <summary>
		/// Sets the grid data.
		/// </summary>
		/// <param name="dataTable">The data table.</param>
		public void SetGridData(DataTable dataTable)
		{
			// Every call replaces all controls with a new grid bound to the given table; any
			// earlier grid is removed.
			Controls.Clear();
			SelmerelDataGridView grid = new SelmerelDataGridView();
			grid.AllowUserToAddRows = false;
			grid.AllowUserToDeleteRows = false;
			grid.AllowUserToOrderColumns = false;
			grid.BackgroundColor = Color.White;
			grid.ReadOnly = true;

			grid.Dock = DockStyle.Fill;
			grid.DataSource = dataTable;
			this.Controls.Add(grid);
		}

		/// <summary>
		/// Sets the grid data.
		/// </summary>
		/// <param name="table">The data table.</param>
		public void SetGridData(Table table)
		{
			// Turns the table's structure into a DataTable and shows it through the overload
			// above.
			var builder = new SchemaDataTableBuilder();
			SetGridData(builder.BuildDataTable(table));
		}
	}
}
