/*
 * Edits the path of a JSON service-account file for a cloud connection, a database entry, or both.
 * Setting Connection or DbInfo refreshes the path box, and Connection's file path takes
 * precedence. A user edit raises FilePathChanged, which writes the path back to whichever targets
 * are set; for DbInfo it also reads the file and extracts its project_id. The _Refreshing flag
 * keeps RefreshView's own path assignment from echoing back through that handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Newtonsoft.Json.Linq;

namespace Selmerel.WindowsControls
{
	/// <summary>
	/// Interaction logic for ServiceFilePathControlWPF.xaml
	/// </summary>
	public partial class ServiceFilePathControlWPF : BaseUserControlWPF
	{
		private FtpConnectInfo _Connection;
		private DatabaseInfo _DbInfo;
		private bool _Refreshing;

		public DatabaseInfo DbInfo
		{
			get => _DbInfo;
			set
			{
				_DbInfo = value;
				if (value != null)
				{
					RefreshView();
				}
			}
		}

		public FtpConnectInfo Connection
		{
			get => _Connection;
			set
			{
				_Connection = value;
				if (value != null)
				{
					RefreshView();
				}
			}
		}

		public ServiceFilePathControlWPF()
		{
			InitializeComponent();

			filePathTextBoxAndButtonControlServicePath.AllowFileEdit = true;
			filePathTextBoxAndButtonControlServicePath.AllowSkinning = true;
			filePathTextBoxAndButtonControlServicePath.ApplyControlFormatting = false;
			filePathTextBoxAndButtonControlServicePath.DesignerContext = null;
			filePathTextBoxAndButtonControlServicePath.FileContext = null;
			// Only JSON files are offered, and the path must name a file, not a folder.
			filePathTextBoxAndButtonControlServicePath.FileTypes = new[] { FileType.Json };
			filePathTextBoxAndButtonControlServicePath.FileUsage = FileUsage.None;
			filePathTextBoxAndButtonControlServicePath.IsDirectory = false;
			filePathTextBoxAndButtonControlServicePath.SuspendFocusBasedNotification = false;
			filePathTextBoxAndButtonControlServicePath.FilePathChanged += FilePathTextBoxAndButtonControlServicePath_FilePathChanged;
			Unloaded += ServiceFilePathControlWPF_Unloaded;
			Loaded += ServiceFilePathControlWPF_Loaded;
		}

		private void ServiceFilePathControlWPF_Loaded(object sender, RoutedEventArgs e)
		{
			// Removing before adding keeps a single subscription. The constructor has already
			// subscribed, and Unloaded removes the handler so that a reloaded control subscribes
			// again here.
			filePathTextBoxAndButtonControlServicePath.FilePathChanged -= FilePathTextBoxAndButtonControlServicePath_FilePathChanged;
			filePathTextBoxAndButtonControlServicePath.FilePathChanged += FilePathTextBoxAndButtonControlServicePath_FilePathChanged;
		}

		private void ServiceFilePathControlWPF_Unloaded(object sender, RoutedEventArgs e)
		{
			filePathTextBoxAndButtonControlServicePath.FilePathChanged -= FilePathTextBoxAndButtonControlServicePath_FilePathChanged;
		}

		private void FilePathTextBoxAndButtonControlServicePath_FilePathChanged(object sender, EventArgs e)
		{
			if (_Refreshing)
			{
				return;
			}

			if (Connection != null)
			{
				Connection.Authentication.FilePath = filePathTextBoxAndButtonControlServicePath.FilePath.Path;
			}

			if (DbInfo != null)
			{
				DbInfo.WebAuthentication.FilePath = filePathTextBoxAndButtonControlServicePath.FilePath.Path;

				// An empty path clears the stored JSON and returns before any read, which leaves
				// ProjectId as it was.
				if (string.IsNullOrEmpty(filePathTextBoxAndButtonControlServicePath.FilePath.Path))
				{
					DbInfo.ServiceJson = string.Empty;
					return;
				}

				try
				{
					DbInfo.ServiceJson = System.IO.File.ReadAllText(filePathTextBoxAndButtonControlServicePath.FilePath.Path);
					DbInfo.WebAuthentication.ProjectId = GetProjectIdForGCP(JObject.Parse(DbInfo.ServiceJson));
				}
				catch (Exception ex)
				{
					// Any failure while reading or parsing the file shows an error and clears
					// ServiceJson, while WebAuthentication.FilePath keeps the new path.
					InfoBoxWPF.ShowError(ex,
						Localizable.Messages.BigQueryInvalidServiceFile.Text);

					DbInfo.ServiceJson = string.Empty;
				}
			}
		}

		private string GetProjectIdForGCP(JObject authFileJson)
		{
			// Looks up a top-level project_id property. If it is absent, the user is told the file
			// is invalid, null becomes the ProjectId, and ServiceJson is kept.
			var projectIdValue = authFileJson.SelectToken("project_id");

			if (projectIdValue == null)
			{
				InfoBoxWPF.ShowMessage(Localizable.Messages.BigQueryInvalidServiceFile.Text);
				return null;
			}

			return projectIdValue.ToString();
		}

		private void RefreshView()
		{
			_Refreshing = true;
			// Connection wins when both targets are set; with neither set, the path is built from
			// null.
			filePathTextBoxAndButtonControlServicePath.FilePath = new FilePath(Connection != null ? Connection.Authentication.FilePath : DbInfo?.WebAuthentication.FilePath, true);
			if (DbInfo != null)
			{
				filePathTextBoxAndButtonControlServicePath.UncPathLabelVisibility(false);
			}

			_Refreshing = false;
		}
	}
}
