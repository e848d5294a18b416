/*
 * Deploys a SageMaker model described by the selected XML file. The user picks an instance in a
 * dialog first, then the file is deserialized, and only then does the project-open check run, so a
 * cancelled dialog throws before the file is read. The instance's connection details become a
 * serverless context for a deployer made by the factory. A success toast follows only if execution
 * returns without throwing, and all exceptions end in an error box.
 */
namespace Selmerel.TransferControls
{
    using System;
    using System.IO;
    using System.Xml.Serialization;
    using Selmerel.Core;
    using Selmerel.DataContracts.AI.Aws;
    using Selmerel.DataTransfer;
    using WindowsControls;
    using QueryEditor;
    using Localization;
    using Versioning;

    internal class ProjectExplorerCommandDeploySageMakerModel : ProjectExplorerFileCommandBase
    {
        public ProjectExplorerCommandDeploySageMakerModel()
        {
            this.Descriptor = Localizable.Commands.DeployLLM;

            var image = IconManager.GetImage(Localizable.Images.DeployApi);

            this.MenuImage = image;
            this.ToolbarImage = image;
        }

        protected override void Perform()
        {
            try
            {
                Deploy();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Order matters: GetSelectedInstance throws on cancel and DeserializeDeployment throws on
        /// a missing or malformed file, so the silent return below is reached mainly when the file
        /// does not deserialize to a SageMakerDeployment.
        /// </summary>
        private void Deploy()
        {
            var filePath = GetFilePath();
            var connectInfo = GetSelectedInstance();
            var deployment = TryGetDeployment(filePath);

            if (!IsValidDeployment(filePath, connectInfo, deployment))
            {
                return;
            }

            ExecuteDeployment(connectInfo, deployment);
            ShowSuccess();
        }

        private void ShowSuccess()
        {
            ToastNotification.ShowSuccess(Localizable.Messages.EndpointConfiguredSuccessfullySageMaker.Text);
        }

        /// <summary>
        /// IsProjectOpen either throws or returns true, and GetSelectedInstance throws rather than
        /// return null, so false here in practice means the deployment came back null.
        /// </summary>
        private bool IsValidDeployment(string filePath, VMConnectInfo connectInfo, SageMakerDeployment deployment)
        {
            return IsProjectOpen(filePath) && connectInfo != null && deployment != null;
        }

        private SageMakerDeployment TryGetDeployment(string filePath)
        {
            return DeserializeDeployment(filePath);
        }

        private bool IsProjectOpen(string filePath)
        {
            new DeploymentCommandsHandler().ThrowIfProjectIsNotOpen(filePath);
            return true;
        }

        private VMConnectInfo GetSelectedInstance()
        {
            var formSageMakerInstance = new FormSelectSageMakerInstance();
            var dialogResult = formSageMakerInstance.ShowDialog();

            if (!IsInstanceSelected(formSageMakerInstance, dialogResult))
            {
                throw new Exception(Localizable.Messages.PleaseSelectASageMakerInstanceOrAddASharedVMConnection.Text);
            }

            return formSageMakerInstance.Instance;
        }

        /// <summary>
        /// A null result (window closed) and a false result both count as not selected, as does a
        /// confirmed dialog with no instance chosen.
        /// </summary>
        private static bool IsInstanceSelected(FormSelectSageMakerInstance form, bool? dialog)
        {
            return dialog != null
                   && (bool)dialog
                   && form.Instance != null;
        }

        private string GetFilePath()
        {
            var path = ProjectController.Instance.Project.GetPath(CurrentItem as ProjectItemFile);
            return path;
        }

        private SageMakerDeployment DeserializeDeployment(string filePath)
        {
            // FileMode.Open throws if the file is missing; the using block closes the stream even
            // when Deserialize throws on invalid XML.
            var xmlSerializer = new XmlSerializer(typeof(SageMakerDeployment));
            using (var fileStream = new FileStream(filePath, FileMode.Open))
            {
                var deployment = xmlSerializer.Deserialize(fileStream) as SageMakerDeployment;
                return deployment;
            }
        }

        /// <summary>
        /// Deployer.Sagemaker selects the deployer, and Execute receives the deserialized
        /// deployment together with the context built from the chosen instance.
        /// </summary>
        private void ExecuteDeployment(VMConnectInfo connectInfo, SageMakerDeployment deployment)
        {
            var deployer = ServerlessDeployerFactory.CreateDeployer(Deployer.Sagemaker);
            var serverlessDeploymentContext = CreateServerlessContext(connectInfo);

            deployer.Execute(deployment, serverlessDeploymentContext);
        }

        private ServerlessContext CreateServerlessContext(VMConnectInfo connectInfo)
        {
            return new ServerlessContext
            {
                AccessKey = connectInfo.Authentication.ConsumerSecret,
                SecretKey = connectInfo.Authentication.ConsumerKey,
                RoleArn = connectInfo.ExecutionRole,
                Region = connectInfo.Region
            };
        }
    }
}
