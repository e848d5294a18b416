using System.Windows.Forms;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Grid of the most recent requests of an API statistics report.
    /// </summary>
    public class ApiStatReportingGridControl : UserControl
    {
        private readonly DataGridView _grid = new DataGridView
        {
            Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AutoGenerateColumns = true
        };

        private ApiStatReportingAdapter _data;

        public ApiStatReportingGridControl()
        {
            Controls.Add(_grid);
        }

        /// <summary>
        /// Setting the adapter shows its most recent requests; null clears the grid.
        /// </summary>
        public ApiStatReportingAdapter Data
        {
            get => _data;
            set
            {
                _data = value;
                _grid.DataSource = value?.MostRecentData;
            }
        }
    }
}
