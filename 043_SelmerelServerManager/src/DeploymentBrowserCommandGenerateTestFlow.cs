/*
 * Generates a test flow for one clicked REST operation node. CanPerform loads the flow document
 * named by the operation's endpoint from its parent deployment's archive and stores it, with the
 * endpoint, in fields. Perform then hands both to a generator on a background task.
 */
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Selmerel.Localization;
using System;
using System.Threading.Tasks;
using Selmerel.DataContracts;

namespace Selmerel.ServerManager
{
    public class DeploymentBrowserCommandGenerateTestFlow : DeploymentBrowserCommandBase
    {
        /// <summary>
        /// Set by CanPerform on every run and read later inside the background task, so they hold
        /// whatever the most recent click resolved.
        /// </summary>
        private RDataflowDocument CurrentApiFile;
        private Endpoint Endpoint;

        public DeploymentBrowserCommandGenerateTestFlow(
          ServerBrowserControlWPF deploymentBrowser)
          : base(deploymentBrowser)
        {
            Descriptor = Localizable.Commands.DeploymentCommandGenerateTestFlow;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.GenerateApiTestFlow24);
        }

        protected override void Perform()
        {
            try
            {
                if (!CanPerform())
                    return;
                // Not awaited, so generator failures escape the catch; only failures in
                // CanPerform, including the exception it throws, are shown as an error box.
                Task.Run(() =>
                {
                    var generator = new RestTestFlowGeneratorFromDeployment(CurrentApiFile, this.Endpoint);
                    generator.Process();
                });
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }
        private bool CanPerform()
        {
            CurrentApiFile = GetDocument();

            if (CurrentApiFile == null)
                return false;

            // A null endpoint is allowed here and passed to the generator unchanged.
            Endpoint = (_CurrentDeploymentBrowser.ClickedNode as TreeNodeRestOperation)?.Endpoint;

            // Unlike the silent false returns above, a document that fails IsEnable throws a
            // localized message, which Perform's catch shows to the user.
            if (!IsEnable(CurrentApiFile))
                throw new Exception(Localizable.Messages.APIFlowMustContainARequestResponsesObject.Text);

            return true;
        }

        private RDataflowDocument GetDocument()
        {
            if (!IsProjectOpen())
                return null;

            var restTreeNode = _CurrentDeploymentBrowser.ClickedNode as TreeNodeRestOperation;
            // Resolves only when the clicked node is a REST operation whose direct parent is a
            // deployment node; any other node yields null and the command quietly does nothing.
            var deploymentNode = restTreeNode?.ParentNode as TreeNodeDeployment;
            var deployment = deploymentNode?.Deployment;

            if (deployment == null)
                return null;

            // The path may be null when the endpoint or its flow path is missing; it is passed on
            // to the retriever as is.
            var xmlFilePath = restTreeNode?.Endpoint?.FlowPath?.Path;

            return RDataflowDocumentRetriever.RetrieveFromArchive(deployment, xmlFilePath);
        }
    }
}
