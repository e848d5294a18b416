/*
 * Carries out the server browser's commands for REST deployments, and always reads the current
 * selection from the ServerBrowserControlWPF it was given. Selection helpers turn the selected
 * node into a deployment id (-1 when no deployment is selected) and a name. These feed the OpenAPI
 * export and viewer paths: the definition is fetched from the current server, then either written
 * to a file chosen in a save dialog or handed to a Swagger UI document window. Other commands copy
 * URLs to the clipboard, or open plot files, dashboards and runtime trace windows for the selected
 * node.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Services;
using Selmerel.WindowsControls;
using Selmerel.BaseControls;
using Microsoft.Win32;
using System;


using System.Windows;
using static Selmerel.Localization.Localizable;
using Task = System.Threading.Tasks.Task;

namespace Selmerel.ServerManager
{
    public class RestDeploymentCommandsManager
    {
        private readonly ServerBrowserControlWPF _View;

        public RestDeploymentCommandsManager(ServerBrowserControlWPF currentControl)
        {
            _View = currentControl;
        }

        internal void CopyUrl()
        {
            // The selected node must be a RestOperationNodeBase or null. A null selection gives a
            // null URL, which the empty check below reports.
            var url = ((RestOperationNodeBase)_View.SelectedNode)?.GetFullUrl();

            if (string.IsNullOrEmpty(url))
            {
                InfoBoxWPF.ShowMessage(Localizable.Messages.BaseUrlIsEmpty1.Text);
                return;
            }

            var urlObject = new Url
            {
                Template = url,
            };

            System.Windows.Clipboard.Clear();
            // GetFullUrl does not encode, so the URL is copied to the clipboard unencoded.
            System.Windows.Clipboard.SetText(urlObject?.GetFullUrl());
        }
        public void SaveAllJsonDescription()
        {
            PromptSaveFile();
        }

        public void SaveJsonDescription()
        {
            long deploymentId = GetSelectedDeploymentID();
            PromptSaveFile(deploymentId);
        }

        /// <summary>
        /// Returns -1 when the selection is not a deployment node. The all-deployments export and
        /// viewer also pass -1, so a call made with no deployment selected passes the same argument
        /// as those.
        /// </summary>
        public long GetSelectedDeploymentID()
        {
            if (_View.SelectedNode is TreeNodeDeployment node)
            {
                return node.Deployment.Id;
            }

            return -1;
        }

        /// <summary>
        /// Empty when no deployment is selected, which leaves the save dialog's file name blank and
        /// the Swagger UI window title empty.
        /// </summary>
        string GetSelectedDeploymentName()
        {
            if (_View.SelectedNode is TreeNodeDeployment node)
            {
                return node.Deployment.Name;
            }
            return string.Empty;
        }

        /// <summary>
        /// SaveAllJsonDescription relies on the default of -1. The dialog is pre-filled with the
        /// selected deployment's name, and nothing is fetched unless ShowDialog returns true.
        /// </summary>
        private void PromptSaveFile(long deploymentId = -1)
        {
            var filename = GetSelectedDeploymentName();
            var dialog = PromptSaveSwagger(filename);
            if (dialog.ShowDialog() == true)
            {
                GetSerializedStringFromServer(dialog.FileName, deploymentId);
            }
        }

        private SaveFileDialog PromptSaveSwagger(string fileName)
        {
            var saveFileDialog = new SaveFileDialog();
            var fileTypeStr = new FileTypeStr();
            saveFileDialog.Filter = fileTypeStr.Json;
            saveFileDialog.Title = Strings.ExportOpenAPIFile;
            saveFileDialog.FileName = fileName;
            return saveFileDialog;
        }

        /// <summary>
        /// Callers cannot await an async void method, so PromptSaveFile returns before the file is
        /// written. Failures from the fetch or the write are caught here and shown, so they do not
        /// reach the caller.
        /// </summary>
        public async void GetSerializedStringFromServer(string fileName, long deploymentID)
        {
            try
            {
                var outputString = await JaldaLinContext.Client.Servers.CurrentAsync.GetOpenApiSwaggerDefinition(deploymentID);

                WriteToFile(outputString, fileName);
                InfoBoxWPF.ShowMessage(Strings.SwaggerGeneratedSuccesfuly);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        private void WriteToFile(string outputString, string fileName)
        {
            System.IO.File.WriteAllText(fileName, outputString);
        }

        internal void OpenPlotFlow()
        {
            // Does nothing unless the selection is a plot node with PlotDetails. A missing local
            // file is reported by throwing, which leaves the handling to the caller.
            if (_View.SelectedNode is TreeNodePlot node && node.Endpoint.PlotDetails != null)
            {
                if (FilePath.FileExists(node.Endpoint.PlotDetails.PathToLocal))
                {
                    IdeManager.Instance.CreateFileDocumentAndOpen(node.Endpoint.PlotDetails.PathToLocal);
                }
                else
                    throw new Exception(Strings.CannotFindFile);
            }
        }

        internal void OpenDashboard()
        {
            if (_View.SelectedNode is not TreeNodeDashboard node)
            {
                return;
            }

            IdeManager.Instance.OpenDashboard(node.Document);
        }

        internal void ShowTrace()
        {
            if (_View.SelectedNode is not TreeNodeRestOperation node)
                return;

            var endpoint = node.Endpoint;

            // The window id is built from the method and the resource, e.g. RestMethod GET with
            // Resource orders gives "GET_orders", so one operation always maps to one id.
            var documentId = $"{endpoint.RestMethod}_{endpoint.Resource}";

            // If the window returned for that id is not a trace window, monitoring is not started.
            if (DocumentWindowsHelper.OpenWithType(typeof(DocumentWindowEndpointRuntimeTraceWPF), documentId) is not DocumentWindowEndpointRuntimeTraceWPF existingViewModel)
                return;

            existingViewModel.StartMonitortingTrace(endpoint);
        }

        internal void GenerateAgentSwagger()
        {
            var fileName = PromptSaveSwagger("Agent");
            if (fileName.ShowDialog() == true)
            {
                // Blocks the calling thread until the server answers. Running the call on the
                // thread pool keeps its continuations off the UI context that the caller is
                // blocking. A server failure surfaces from Result as an AggregateException, before
                // any file is written.
                var outputString = Task.Run(() => JaldaLinContext.Client.Servers.CurrentAsync.GenerateAgentSwagger()).Result;
                WriteToFile(outputString, fileName.FileName);
                InfoBoxWPF.ShowMessage(Strings.AgentSwaggerGenerated);
            }
        }

        internal void CopySwaggerUrlToClipboard()
        {
            var deploymentId = GetSelectedDeploymentID();

            System.Windows.Clipboard.Clear();
            // With no deployment selected, -1 is what goes into the URL template.
            System.Windows.Clipboard.SetText($"{EndpointBaseUrl.ServerBaseUrl}/api/{UriTemplates.BuildUri("GenerateSwagger/{deploymentId}", deploymentId)}");
            InfoBoxWPF.ShowMessage(Strings.SwaggerSharingUrlCopiedToClipboard);
        }

        internal void CopyAgentSwaggerUrlToClipboard()
        {
            System.Windows.Clipboard.Clear();
            System.Windows.Clipboard.SetText($"{EndpointBaseUrl.ServerBaseUrl}/api/GetAgentSwagger");
            InfoBoxWPF.ShowMessage(Strings.SwaggerSharingUrlCopiedToClipboard);
        }

        internal string GetSerializedStringFromServerSync(long deploymentID)
        {
            // Uses the same blocking pattern as GenerateAgentSwagger. The Swagger UI viewers use
            // it because they need the text before they open the window.
            return Task.Run(() => JaldaLinContext.Client.Servers.CurrentAsync.GetOpenApiSwaggerDefinition(deploymentID)).Result;
        }

        internal void OpenSwaggerUIWindow(string OpenAPIString, bool IsSingleDeployment = true)
        {
            String title = (IsSingleDeployment) ? GetSelectedDeploymentName() : "All Deployments";
            // This is a direct cast, so it throws if the helper returns a window of another type
            // for this title.
            var swaggerWindow = (DocumentWindowSwaggerUIWPF)DocumentWindowsHelper.OpenWithType(typeof(DocumentWindowSwaggerUIWPF), title);
            swaggerWindow.InitializeHtml(OpenAPIString);
        }

        internal void ViewSwaggerUIForSingleDeployment()
        {
            long deploymentId = GetSelectedDeploymentID();
            string OpenAPIString = GetSerializedStringFromServerSync(deploymentId);
            OpenSwaggerUIWindow(OpenAPIString);
        }

        internal void ViewSwaggerUIForAllDeployments()
        {
            // -1 is the same all-deployments id that SaveAllJsonDescription uses.
            string OpenAPIString = GetSerializedStringFromServerSync(-1);
            OpenSwaggerUIWindow(OpenAPIString, false);
        }
    }
}
