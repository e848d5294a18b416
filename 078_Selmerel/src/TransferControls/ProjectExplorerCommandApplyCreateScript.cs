/*
 * Folder command that forward engineers each .Mdl data model file in the selected folder straight
 * to its database. When VerifyModel returns true it shows the verifications and stops. Otherwise
 * it loads each file, builds a context that targets the model's own connection, runs forward
 * engineering and then reports success. An exception ends the run and is shown in an error box.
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
    class ProjectExplorerCommandApplyCreateScript : ProjectExplorerCommandForwardEngineerBase
    {
        public ProjectExplorerCommandApplyCreateScript()
        {
            Descriptor = Localizable.Commands.ProjectExplorerCommandApplyDDLScript;
        }

        protected override async Task PerformAsync()
        {
            try
            {
                // A true result means there are verifications to show, so no file is processed.
                if (await VerifyModel())
                {
                    this.ShowVerifications();
                    return;
                }
                Controller.Project.GetFilePaths(SelectedFolder)
                    .Where(file => file.GetFileType() == FileType.Mdl)
                    .ForEach(ForwardEngineerModel);

                InfoBoxWPF.ShowMessage(Localizable.Messages.JobCompletedSuccessfully.Text);

            }
            catch (System.Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Loads the file as a DataModelDocument, where the cast throws for other document types.
        /// It compares model to database and applies the result to the database named in the
        /// model's own DbInfo.
        /// </summary>
        private void ForwardEngineerModel(string filePath)
        {
            var dataModel = (DataModelDocument)FlowDocument.Load(filePath);
            var context = new ForwardEngineerContext
            {
                DataModel = dataModel,
                TargetDbInfo = dataModel.DbInfo,
                DataModelFilePath = new FilePath(dataModel.Name, true),
                ComparisonType = ForwardEngineeringComparisonType.DataModelToDatabase,
                ForwardEngineerTargetOptions = new ForwardEngineerTargetOptions
                {
                    Action = ForwardEngineerAction.ApplyToDatabase,
                    TargetConnectionName = dataModel?.DbInfo?.Database
                }
            };

            PerformForwardEngineering(context);
        }
    }
}
