/*
 * Assigns a deployment version to the namespace of each API flow being deployed. The constructor
 * loads the project's namespace-to-version dictionary from the current project path.
 * SetApiVersionInfo then writes, for each flow, the first version the builder lists for that
 * flow's namespace into the same dictionary.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts.Rest_Api;
using Selmerel.TransferControls;

namespace Selmerel.TransferFlowUI
{
    public class ApiDeploymentVersionHandler
    {
        private StringList _ApiFlowToDeploy => _NewDeploymentHandlerApi.ApiFlowToDeploy;

        private DeploymentVersionBuilder _DeploymentVersionBuilder => _NewDeploymentHandlerApi.DeploymentVersionBuilder;

        private DeploymentHandlerApi _NewDeploymentHandlerApi;

        private KeyedListDictionary NamespaceVersionDict { get; set; }

        public ApiDeploymentVersionHandler(DeploymentHandlerApi apiDeploymentHandler)
        {
            _NewDeploymentHandlerApi = apiDeploymentHandler;
            PopulateNamespacesVersions();
        }

        private void PopulateNamespacesVersions()
        {
            // Null when no project controller is set, and the builder then receives a null path.
            var projectPath = JaldaLinContext.ProjectController?.CurrentProjectPath;

            NamespaceVersionDict = _DeploymentVersionBuilder.GetProjectNamespaces(projectPath);
        }

        public void SetApiVersionInfo()
        {
            foreach (var apiFlow in _ApiFlowToDeploy)
            {
                var namespaceValue = _DeploymentVersionBuilder?.GetSelectedDocumentNamespace(apiFlow);
                // FirstOrDefault yields null when no versions are listed, and that null is still
                // passed on to the dictionary.
                string versionValue = _DeploymentVersionBuilder?.GetDeploymentVersions(namespaceValue)?.FirstOrDefault();

                SetNamespaceVersion(namespaceValue, versionValue);
            }
        }
      
        private void SetNamespaceVersion(string namespaceValue, string versionValue)
        {
            _DeploymentVersionBuilder.AddVersionToNamespace(NamespaceVersionDict, namespaceValue, versionValue);
        }
    }
}
