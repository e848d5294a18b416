/*
 * Runs the AI tool flow in the selected editor window, bound to F5. It packs the flow and its
 * dependencies into an archive and passes that archive to TransferStarter with the flow document
 * and a display name. Enabled requires a loaded DocumentWindowAiToolFlowWpf plus a configured
 * server URI or an embedded server. PerformAsync works synchronously, shows any exception in an
 * error box and returns a completed task.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.QueryEditor;
using Selmerel.ServerManager;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using System;
using System.Threading.Tasks;

namespace Selmerel.QueryEditor
{
    public class AiToolFlowCommandExecute : WizardCommandBase
    {
        public AiToolFlowCommandExecute()
        {
            ShortcutKeys.Add(AKeys.F5);
            Category = "AiToolFlow";
            Name = "RunAiToolFlow";
            Descriptor = Localizable.Commands.AiToolFlowCommandExecute;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Run16);
            IsAsync = true;
        }

        public override bool Enabled
        {
            get
            {
                // Any loaded AI tool flow window qualifies. Unlike the template commands, no
                // template type is checked.
                if (IdeManager.Instance.SelectedDocument is DocumentWindowAiToolFlowWpf documentWindow && documentWindow.IsLoading == false)
                {
                    return string.IsNullOrEmpty(JaldaLinContext.Client.Servers?.CurrentServerUri) == false ||
                           JaldaLinContext.Client.Servers?.Embedded != null;
                }

                return false;
            }
        }

        protected override Task PerformAsync()
        {
            try
            {
                var window = (DocumentWindowAiToolFlowWpf)IdeManager.Instance.SelectedDocument;
                string text = window.FileName;

                // The window text replaces an empty file name, and the result is the name handed
                // to TransferStarter.
                if (string.IsNullOrEmpty(text))
                {
                    text = window.Text;
                }

                var dataflowDocument = window.AiToolFlowDocument;
                // The archive is built from the document's Name and the document itself, so
                // dependent items travel with the flow.
                byte[] archiveBytes = LorlaviaArchive.BuildArchiveForFlowAndDependencies(dataflowDocument.Name, dataflowDocument);
                TransferStarter.Start(dataflowDocument, text, archiveBytes);
            }
            catch (Exception ex)
            {
                InfoBoxInvoker.ShowError(Form, ex);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns the current server's configured name in cloud deployments, which may be null,
        /// and the machine name with port otherwise.
        /// </summary>
        private string GetServerName()
        {
            return JaldaLinContext.IsCloudDeployment ? JaldaLinContext.Client.Servers?.Current?.ServerInfo?.ServerName : ServerNameResolver.MachineNameWithPort;
        }
    }
}
