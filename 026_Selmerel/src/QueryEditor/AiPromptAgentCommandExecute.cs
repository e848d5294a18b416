/*
 * Runs the prompt agent open in the selected editor window as a test chat on the server. The
 * command is bound to F5. Enabled allows it only for a loaded DocumentWindowPromptAgent whose
 * template is of type Agent, and only when a server URI is configured or an embedded server
 * exists. PerformAsync gets the template and passes it to ExecuteTemplateAgent. That method
 * serializes the template to XML, asks the current server for a new test chat, writes a trace
 * entry and calls StartChat. StartChat opens the chat on a background task and, when licensed,
 * shows it in the SelmerelInsights dockable window.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.QueryEditor;
using Selmerel.Transfer.AiAgent;
using Selmerel.TransferControls;
using Selmerel.TransferFlowUI;
using Selmerel.TransferFlowUI.AI;
using Selmerel.TransferFlowUI.Chat;
using Selmerel.WindowsControls;
using System;
using System.Threading.Tasks;
using System.Windows;
using Application = System.Windows.Application;

namespace Selmerel.QueryEditor
{
    public class AiPromptAgentCommandExecute : WizardCommandBase
    {
        public AiPromptAgentCommandExecute()
        {
            ShortcutKeys.Add(AKeys.F5);
            Category = "AITemplate";
            Name = "RunAiPromptAgent";
            Descriptor = Localizable.Commands.AiAgentCommandExecute;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Run16);
            IsAsync = true;
        }

        public override bool Enabled
        {
            get
            {
                // The pattern match checks the type and casts in one step. The null-conditional
                // chain makes a missing document or template yield false instead of throwing.
                if (IdeManager.Instance.SelectedDocument is DocumentWindowPromptAgent documentWindow &&
                    documentWindow.IsLoading == false &&
                    documentWindow.AiTemplateDocument?.Template?.TemplateType == AiTemplateType.Agent)
                {
                    // Either a non-empty current server URI or an embedded server is enough. When
                    // Servers is null, both operands are false.
                    return string.IsNullOrEmpty(JaldaLinContext.Client.Servers?.CurrentServerUri) == false ||
                           JaldaLinContext.Client.Servers?.Embedded != null;
                }

                return false;
            }
        }

        protected override async Task PerformAsync()
        {
            try
            {
                var window = (DocumentWindowPromptAgent)IdeManager.Instance.SelectedDocument;
                string text = window.FileName;

                if (string.IsNullOrEmpty(text))
                {
                    text = window.Text;
                }

                // A null AiTemplateDocument throws here. The catch below turns that exception into
                // an error box.
                var template = (window.AiTemplateDocument ?? throw new NullReferenceException(nameof(window.AiTemplateDocument))).Template;

                // PerformAsync does not rely on Enabled, so the type is checked again. Any other
                // type reaches the catch as an InvalidOperationException.
                if (template.TemplateType == AiTemplateType.Agent)
                {
                    await ExecuteTemplateAgent(template);
                }
                else
                {
                    throw new InvalidOperationException($"Cannot execute template of type: {template.TemplateType}");
                }
            }
            catch (Exception ex)
            {
                // Failures from serialization, the server call or the type check all end here, so
                // none escapes the command.
                InfoBoxInvoker.ShowError(Form, ex);
            }
        }

        /// <summary>
        /// Creates the chat session on the current server from the serialized template, then opens
        /// it locally.
        /// </summary>
        private async Task ExecuteTemplateAgent(AiTemplate template)
        {
            // serialize template
            var serializedDefs = XmlConverter.ClassObjectToXml(template);

            // The response carries the new chat Id and a TraceSessionId. Both are passed on, so
            // the trace entry and the chat window share one trace session.
            var sessionResponse = await JaldaLinContext.Client.Servers.CurrentAsync.CreateNewPromptAgentTestChat(serializedDefs, JaldaLinContext.Client.UserContext.UsageId);
            AddTrace(new TraceItem($"Executing Prompt agent <{template.Name}>.")
            {
                TraceSessionId = sessionResponse.Result.TraceSessionId
            });

            StartChat(sessionResponse.Result.Id, sessionResponse.Result.TraceSessionId);
        }

        /// <summary>
        /// Stamps the item with the server name, then writes it. A null Server skips the write. A
        /// Server that does not implement IServerManagement throws InvalidCastException at the
        /// cast.
        /// </summary>
        protected void AddTrace(TraceItem item)
        {
            item.ServerName = GetServerName();
            ((IServerManagement)Server)?.WriteTrace(item);
        }

        private string GetServerName()
        {
            // Cloud deployments use the current server's configured name, which is null if any
            // link in the chain is null. Other deployments use the local machine name with its
            // port.
            return JaldaLinContext.IsCloudDeployment ? JaldaLinContext.Client.Servers?.Current?.ServerInfo?.ServerName : ServerNameResolver.MachineNameWithPort;
        }

        /// <summary>
        /// Creates a AI Session and a chat window to execute an AI Template with an agent
        /// </summary>
        private static void StartChat(Guid id, long? traceSessionId = null)
        {
            // The selected document is read again here, so the cast assumes it is still a
            // DocumentWindowPromptAgent.
            var fileName = FilePath.GetFileName(((DocumentWindowPromptAgent)IdeManager.Instance.SelectedDocument).FileName);
            // For example, a file name of report.xml and trace session 42 give "report.xml - 42".
            // A null trace session id gives "report.xml - ".
            var sessionName = $"{fileName} - {traceSessionId}";
            // The chat client is captured on the calling thread before the background task starts.
            var aiChatClient = IdeManager.Instance.AiClient.ChatClient;

            // The task is started and not awaited, so StartChat returns at once and the chat is
            // opened in the background.
            Task.Run(async () =>
            {
                var result = await aiChatClient.StartChat(id, sessionName);
                // An empty Guid means no chat was started, so no window is shown.
                if (result == Guid.Empty)
                {
                    return;
                }

                // Any one of the three modules being licensed is enough. A null LicenseManager
                // makes each comparison false.
                if (JaldaLinContext.Client.LicenseManager?.CurrentPackage.IsItemLicensed(new AiModule()) == true ||
                JaldaLinContext.Client.LicenseManager?.CurrentPackage.IsItemLicensed(new AiTemplateModule()) == true ||
                JaldaLinContext.Client.LicenseManager?.CurrentPackage.IsItemLicensed(new AiPromptAgentModule()) == true)
                {
                    // This code runs on a thread-pool thread, so the window work is marshalled to
                    // the UI thread through the dispatcher.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // The dockable window's inner control must be an AgentChatControlWPF. The
                        // chat created in it reuses the same id, session name and trace session.
                        var aiAgentWindow = (AgentChatControlWPF)IdeManager.Instance.GetDockableWindowInnerControl("SelmerelInsights");
                        IdeManager.Instance.ActivateDockableWindow("SelmerelInsights");
                        aiAgentWindow.CreateNewSinglePromptTestChat(id, sessionName, traceSessionId);
                    });
                }
            });
        }
    }
}
