namespace Selmerel.TransferControls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Transfer;
    using Selmerel.Core;
    using IDE;
    using Selmerel.ServerManager;
    using DataTransfer;
    using WindowsControls;
    using Localization;
    using Versioning;

    /// <summary>
    /// Deploys every data model and database model file in the selected folder, reusing the
    /// single-model validation, trace and deployment steps of the base command.
    /// </summary>
    internal class ProjectExplorerCommandDeployAllModels : ProjectExplorerCommandDeployModel
    {
        public ProjectExplorerCommandDeployAllModels()
        {
            this.Descriptor = Localizable.Commands.DatamodelQuickDeployAllModels;
            var icon = IconManager.GetImage(Localizable.Images.DataModelDeploy);

            this.MenuImage = icon;
            this.ToolbarImage = icon;
            this.IsAsync = true;
        }

        public override bool PopupEnabled
        {
            get
            {
                // The menu entry is offered only when a folder is selected, since the models are
                // collected from that folder.
                return this.CurrentItem is ProjectItemFolder;
            }
        }

        private ProjectItemFolder CurrentFolder => this.CurrentItem as ProjectItemFolder;

        protected override async Task PerformAsync()
        {
            try
            {
                // we may have multiple datamodels, so here we get all of them
                var dataModels = this.GetDataModelsFromCurrentFolder();

                // and build all of them
                var tasks = dataModels.Select(async model => await this.BuildDeployment(model));

                // All deployments are built concurrently; a failure in any one faults the whole
                // await and no model is deployed.
                var deployments = await Task.WhenAll(tasks);

                // and then we can execute all of them
                dataModels.ForEach(document => this.DeployAndMonitorDataModels(deployments, document));

                // Activate trace window (so user can view logs)
                IdeManager.Instance.ActivateDockableWindow(Localizable.Strings.TransferProgressAndLog, false);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
        /// <summary>
        /// Matches a built deployment to its document by comparing the file name of the
        /// deployment's virtual model name with the document's unique id, then runs the same checks
        /// as the single-model command.
        /// </summary>
        private void DeployAndMonitorDataModels(VirtualDataModelInfo[] deployments, DataModelDocument document)
        {
            // Get corresponding deployment for data model
            var deployment = deployments
                .Where(dep => Core.FilePath.GetFileName(dep.VirtualDataModelName) == document.UniqueId.ToString())
                .FirstOrDefault();

            // we couldnt find any deployment info for this data model, skip it
            if (deployment == null)
            {
                // A model with no matching deployment is skipped silently rather than failing the
                // whole batch.
                return;
            }

            ValidateDeployment(deployment, document);

            // Before deploying make sure that all preconditions are met
            ModelDeploymentSupport.CheckDeploymentPreconditions(deployment);

            // Add trace process for deployment activities (so user can view logs)
            this.AddTraceWindow(deployment);

            // and finally deploy
            StartDeploymentTask(document, new List<VirtualDataModelInfo> { deployment });
        }

        private IEnumerable<DataModelDocument> GetDataModelsFromCurrentFolder()
        {
            var projectController = (ProjectController)JaldaLinContext.Client.ProjectController;
            var files = projectController.GetFilePaths(this.CurrentFolder);

            var dataModelFilesOnly = files
                .Where(file => file.GetFileType() == FileType.Mdl)
                .ToList();

            // Lazy sequence: each file is loaded again every time it is enumerated, so the build
            // step and the deploy step work on separate document instances.
            var dataModels = dataModelFilesOnly.Select(filePath => (DataModelDocument)FlowDocument.Load(filePath));

            return dataModels;
        }
    }
}
