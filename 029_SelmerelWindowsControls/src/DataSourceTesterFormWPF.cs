using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.WindowsControls
{
	/// <summary>
	/// Dialog that runs a connection test when shown and lists its status lines.
	/// </summary>
	public class DataSourceTesterFormWPF : Window
	{
		private readonly TextBox _log = new TextBox { IsReadOnly = true, TextWrapping = TextWrapping.Wrap, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };

		public DataSourceTesterFormWPF() : this(new DbConnectionTesterWPF())
		{
		}

		public DataSourceTesterFormWPF(DbConnectionTesterWPF tester)
		{
			Tester = tester;
			Title = Selmerel.Localization.Localizable.Controls.TestConnection;
			Width = 500;
			Height = 350;
			WindowStartupLocation = WindowStartupLocation.CenterOwner;
			Content = _log;
			Loaded += async (s, e) => await RunTestAsync();
		}

		public bool CheckForDatabase { get; set; } = true;

		public DatabaseInfo DatabaseInfo { get; set; }

		/// <summary>
		/// The tester run when the dialog opens; DatabaseInfo is handed to it unless it already has one.
		/// </summary>
		public DbConnectionTesterWPF Tester { get; set; }

		private async Task RunTestAsync()
		{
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
			Dispatcher.BeginInvoke(() => _log.AppendText(line + Environment.NewLine));
		}
	}
}
