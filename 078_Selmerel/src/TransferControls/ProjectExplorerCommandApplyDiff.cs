/*
 * Folder command that calls VerifyModel first; when that returns true it shows the verifications
 * and stops. Otherwise it applies each .Mdl file in the selected folder to its database through
 * the base class's ForwardEngineerModel and then reports success. Any exception ends the run and
 * is shown as an error.
 */
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.DataModel.Schema;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    class ProjectExplorerCommandApplyDiff : ProjectExplorerCommandForwardEngineerBase
    {
        public ProjectExplorerCommandApplyDiff()
        {
            Descriptor = Localizable.Commands.ProjectExplorerCommandApplyDiffScript;
        }

        protected override async Task PerformAsync()
        {
            try
            {
                if (await VerifyModel())
                {
                    this.ShowVerifications();
                    return;
                }
                Controller.Project.GetFilePaths(SelectedFolder)
                    .Where(file => file.GetFileType() == FileType.Mdl)
                    .ForEach(filePath =>
                    {
                        // The action is fixed to applying to the database, so no script file is
                        // produced for review first.
                        ForwardEngineerModel(filePath, null, ForwardEngineerAction.ApplyToDatabase);
                    });

                InfoBoxWPF.ShowMessage(Localizable.Messages.JobCompletedSuccessfully.Text);
            }
            catch (System.Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }
}
