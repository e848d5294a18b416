/*
 * Creates database tables from the flow documents among the current item's file paths and writes
 * what happens to a log file. PerformAsync asks for connection info and then a log path, and stops
 * silently if either one is cancelled. It deletes any existing log and loads each flow document in
 * turn. Every line that CreateTables returns goes into the log, and a message box then shows where
 * the log was written.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Versioning;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	internal class ProjectCommandCreateTables : ProjectExplorerFolderCommandBase
	{
		#region Methods (1)

		public ProjectCommandCreateTables()
		{
			Descriptor = Localizable.Commands.ProjectCommandCreateTables;

			var image = IconManager.GetImage(Localizable.Images.PickTablePage);
			ToolbarImage = image;
			MenuImage = image;

			IsAsync = true;
		}

		protected override async Task PerformAsync()
		{
			var dbInfo = new ConnectionInfoUIWPF().GetDbInfo(null, "CreateTables");
			if (dbInfo == null)
				return;
			var logFilePath = GetFileToWrite(Localizable.Strings.LogFilePath, FileType.LOG, "CreateTableLogFilePath");
			if (string.IsNullOrWhiteSpace(logFilePath))
				return;

			if (await FilePath.FileExistsAsync(logFilePath))
				logFilePath.DeleteFile();

			using (var sw = new System.IO.StreamWriter(logFilePath))
			{
				var paths = GetFilePaths(CurrentItem);
				foreach (var path in paths)
				{
					// Files that are not flow documents are skipped and leave no entry in the log.
					if (path.GetFileType().IsFlowDocument())
					{
						var document = FlowDocument.Load(path);
						var lines = document.CreateTables(dbInfo);
						foreach (var line in lines)
						{
							sw.WriteLine(line);
						}
					}
				}
			}

			InfoBoxWPF.ShowMessage(string.Format(Localizable.Messages.TableCreationCompleted_LogWasWrittenToP0.Text,
								 FilePath.ToClientTrace(null, logFilePath)));
		}

		#endregion Methods
	}
}
