/*
 * Runs the verify, choose-directory, forward-engineer sequence over every Mdl file in the selected
 * folder. A true result from VerifyModel shows the verifications and stops. A missing or
 * nonexistent directory stops silently. Each file is written with WriteToScriptFile, and errors go
 * to an error box.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.DataModel.Schema;
using Selmerel.Versioning;

using Selmerel.WindowsControls;


namespace Selmerel.TransferControls
{
	class ProjectExplorerCommandGenerateDiff : ProjectExplorerCommandForwardEngineerBase
	{
		public ProjectExplorerCommandGenerateDiff()
		{
			Descriptor = Commands.ProjectExplorerCommandGenerateDiffScript;
		}
		protected async override Task PerformAsync()
		{
			try
			{
				if(await VerifyModel())
				{
					ShowVerifications();
					return;
				}
				string dirPath = GetDirectory(Localizable.Strings.SQLScriptFile1, FileUsage.Write);
				if (string.IsNullOrEmpty(dirPath) || !await FilePath.DirectoryExistsAsync(dirPath, null))
				{
					return;
				}

				// Only paths whose file type is Mdl are passed on; other files in the folder are
				// ignored.
				Controller.Project.GetFilePaths(SelectedFolder).Where((@file) => @file.GetFileType() == FileType.Mdl).ForEach(delegate(string filePath)
				{
					ForwardEngineerModel(filePath, dirPath, ForwardEngineerAction.WriteToScriptFile);
				});
				InfoBoxWPF.ShowMessage(Messages.JobCompletedSuccessfully.Text);
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
		}
	}
}
