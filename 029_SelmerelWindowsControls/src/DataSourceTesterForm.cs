using System.Windows.Forms;
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
	/// <summary>
	/// Dialog that runs a connection test when shown and lists its status lines.
	/// </summary>
	public class DataSourceTesterForm : Form
	{
		private readonly TextBox _log = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill };

		public DataSourceTesterForm()
		{
			Text = Selmerel.Localization.Localizable.Controls.TestConnection;
			Width = 500;
			Height = 350;
			StartPosition = FormStartPosition.CenterParent;
			Controls.Add(_log);
		}

		public bool CheckForDatabase { get; set; } = true;

		public DatabaseInfo DatabaseInfo { get; set; }

		/// <summary>
		/// The tester run when the dialog opens; DatabaseInfo is handed to it unless it already has one.
		/// </summary>
		public DbConnectionTester Tester { get; set; } = new DbConnectionTester();

		protected override async void OnShown(EventArgs e)
		{
			base.OnShown(e);
			Tester.DatabaseInfo ??= DatabaseInfo;
			Tester.StatusUpdated += AddLine;
			try
			{
				await Task.Run(() => Tester.RunTest(CheckForDatabase));
			}
			finally
			{
				Tester.StatusUpdated -= AddLine;
			}
		}

		private void AddLine(string line)
		{
			BeginInvoke(() => _log.AppendText(line + Environment.NewLine));
		}
	}
}
