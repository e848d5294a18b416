/*
 * Shared base for forward engineering the data models in a selected project folder. The command is
 * offered only when every file under the folder is a .mdl model. Subclasses can verify those
 * models, show project verification results for the folder's items, and build a forward-engineer
 * context per model file. The work itself runs as a background task that PerformForwardEngineering
 * starts without waiting for it.
 */
namespace Selmerel.TransferControls
{
    using Core;
    using DataTransfer;
    using System;
    using Transfer;
    using IDE;
    using WindowsControls;
    using System.Linq;
    using System.Threading.Tasks;
    using Selmerel.Transfer.Server;
    using Selmerel.Transfer.Dataflow;
    using Selmerel.Transfer.DataModel.Schema;
    using Selmerel.Localization;
    using Versioning;

    internal class ProjectExplorerCommandForwardEngineerBase : ProjectExplorerFolderCommandBase
    {
        public ProjectExplorerCommandForwardEngineerBase()
        {
            this.Descriptor = Localizable.Commands.ProjectExplorerCommandForwardEngineer;

            var image = IconManager.GetImage(Localizable.Images.ForwardEngineerNew);
            this.MenuImage = image;
            this.ToolbarImage = image;

            this.IsAsync = true;
        }

        public override bool PopupEnabled
        {
            get
            {
                // All on an empty sequence is true, so a folder with no files still enables the
                // command; folder items are filtered out before the check.
                return this.Controller.Project.GetPathItems(this.SelectedFolder, false)
                    .Where(item => item.Value is ProjectItemFile)
                    .All(item => item.Key.GetFileType() == FileType.Mdl);
            }
        }

        public override bool Enabled
        {
            get
            {
                return this.PopupEnabled;
            }
        }

        /// <summary>
        /// Returns true as soon as one model reports errors, skipping the rest; false means every
        /// .mdl file verified without errors, or there were none. The verification mode leaves out
        /// forward-engineering issues.
        /// </summary>
        protected async Task<bool> VerifyModel()
        {
            var fileNames = this.Controller.Project.GetFilePaths(this.SelectedFolder)
                .Where(file => file.GetFileType() == FileType.Mdl);

            DataModelDocumentBase dataModel;
            foreach (var file in fileNames)
            {
                dataModel = (DataModelDocumentBase)IdeManager.Instance.DocumentTemplates.GetForFilePath(file).Load(file);

                var context = new FlowDocumentContext(dataModel);
                var verifier = new DataModel2DocumentVerifier(context)
                {
                    VerificationMode = DataModelVerifictionMode.WithoutForwardEngineeringIssues
                };

                // Verify runs on the thread pool so the UI stays responsive, and the models are
                // checked one after another.
                await Task.Run(() => verifier.Verify());

                if (verifier.Messages.ErrorCount > 0)
                {
                    return true;
                }
            }

            return false;
        }

        protected void ShowVerifications()
        {
            try
            {
                Verifier.RunVerify(
                    this.Controller.Project,
                    string.Format(Localizable.Strings.VerificationResultForP0, this.Controller.ProjectFilePath),
                    this.Controller.ProjectFilePath,
                    true,
                    false,
                    ContextType.Project,
                    this.Controller.Project.GetPathItems(this.SelectedFolder, false).Select(i => i.Value).ToArray());
            }
            catch (CPException cpe)
            {
                // Only CPException is shown here; any other exception leaves the method.
                InfoBoxInvoker.ShowError(this.Form, cpe);
            }
        }

        protected void ForwardEngineerModel(
            string filePath,
            string outputPath = null,
            ForwardEngineerAction action = ForwardEngineerAction.ApplyToDatabase)
        {
            // The direct cast throws InvalidCastException if the file loads as another document
            // type.
            var dataModel = (DataModelDocument)FlowDocument.Load(filePath);
            // A blank output path leaves the script path null, so no script file is written; else
            // the script goes into the output folder, named after the model.
            var scriptPath = string.IsNullOrWhiteSpace(outputPath)
                ? null
                : new FilePath(FilePath.Combine(outputPath, FilePath.GetFileNameWithoutExtension(filePath) + ".sql"), true);

            // Worked case: Sales.mdl with output C:\out yields C:\out\Sales.sql as
            // OutputScriptFilePath. The target connection name is null when the model has no
            // DbInfo, while TargetDbInfo is passed through as is. The model path comes from the
            // loaded document's Name, not from filePath.
            var context = new ForwardEngineerContext
            {
                DataModel = dataModel,
                TargetDbInfo = dataModel.DbInfo,
                DataModelFilePath = new FilePath(dataModel.Name, true),
                ComparisonType = ForwardEngineeringComparisonType.DataModelToDatabase,
                ForwardEngineerTargetOptions = new ForwardEngineerTargetOptions
                {
                    Action = action,
                    TargetConnectionName = dataModel.DbInfo?.Database,
                    OutputScriptFilePath = scriptPath
                }
            };

            PerformForwardEngineering(context);
        }

        protected void PerformForwardEngineering(ForwardEngineerContext context)
        {
            new ForwardEngineeringBackgroundTask(context).StartTask();
        }
    }
}
