/*
 * Forward-engineers every Mdl file in the selected folder into script files. PerformAsync first
 * awaits VerifyModel; when it returns true, the verifications are shown and nothing is written.
 * Otherwise it asks for an output directory and returns quietly if none is given or it does not
 * exist. It then processes each Mdl file with WriteToScriptFile and shows a success message. Any
 * exception is shown in an error box.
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
	class ProjectExplorerCommandGenerateCreateScript : ProjectExplorerCommandForwardEngineerBase
	{
		public ProjectExplorerCommandGenerateCreateScript()
		{
			Descriptor = Commands.ProjectExplorerCommandGenerateDDLScript;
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
                    return;

				// An exception from any file jumps to the catch below, so the success message is
				// not shown.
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
