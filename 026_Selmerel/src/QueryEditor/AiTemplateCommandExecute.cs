/*
 * Runs the helper-agent template open in the selected editor window as a test chat. The command is
 * bound to F5. Enabled requires a loaded DocumentWindowAiTemplate whose template is of type
 * HelperAgent, plus a configured server URI or an embedded server. PerformAsync passes the
 * template to ExecuteTemplateAgent. That method serializes the template, has the current server
 * create a test chat, records a trace entry and calls StartChat. ExecuteHelperAgent is a local
 * alternative: it stores a test session in a SQLite file and starts the chat from that session's
 * id. StartChat opens the chat in the background and shows it in the SelmerelInsights window when
 * licensed.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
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
using System.Windows.Threading;

namespace Selmerel.QueryEditor
{
    public class AiTemplateCommandExecute : WizardCommandBase
    {
        public AiTemplateCommandExecute()
        {
            ShortcutKeys.Add(AKeys.F5);
            Category = "AITemplate";
            Name = "RunAiTemplate";
            Descriptor = Localizable.Commands.AiTemplateCommandExecute;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Run16);
            IsAsync = true;
        }

        public override bool Enabled
        {
            get
            {
                // The type, loading state and template type are all checked through
                // null-conditional access, so a missing template disables the command.
                if (IdeManager.Instance.SelectedDocument is DocumentWindowAiTemplate documentWindow &&
                    documentWindow.IsLoading == false &&
                    documentWindow.AiTemplateDocument?.Template?.TemplateType == AiTemplateType.HelperAgent)
                {
                    // A non-empty server URI or an embedded server enables it. A null Servers
                    // makes both operands false.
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
                var window = (DocumentWindowAiTemplate)IdeManager.Instance.SelectedDocument;
                string text = window.FileName;

                if (string.IsNullOrEmpty(text))
                {
                    text = window.Text;
                }

                // A null AiTemplateDocument throws here and is reported by the catch below.
                var template = (window.AiTemplateDocument ?? throw new NullReferenceException(nameof(window.AiTemplateDocument))).Template;

                // Enabled is not re-evaluated here, so the HelperAgent type is checked again. Any
                // other type becomes an InvalidOperationException.
                if (template.TemplateType == AiTemplateType.HelperAgent)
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
                InfoBoxInvoker.ShowError(Form, ex);
            }
        }

        /// <summary>
        /// Creates the test session without the server. It opens a SQLite store at the AI agent
        /// session file path and saves a new session built from a fresh Guid, the user's name, the
        /// template and the usage id. It then starts the chat with that session's id.
        /// </summary>
        private async Task ExecuteHelperAgent(AiTemplate template)
        {
            // template executed without publishing
            var dbInfo = Database.SqliteDbProvider.CreateDbInfoWithFilePath(Common.GetAiAgentSessionFilePath());

            var sessionFactory = new AiSessionFactoryClient(dbInfo);

            var session = sessionFactory.CreateAndSaveNewTestSession(Guid.NewGuid(), JaldaLinContext.Client.UserContext.Name, template, JaldaLinContext.Client.UserContext.UsageId);

            // No trace session id is passed, so the session name ends with " - " and nothing after
            // it.
            StartChat(session.Id);

            // Awaiting a completed task only keeps the method asynchronous. All the work above
            // runs synchronously.
            await Task.CompletedTask;
        }

        private async Task ExecuteTemplateAgent(AiTemplate template)
        {
            // serialize template
            var serializedDefs = XmlConverter.ClassObjectToXml(template);

            // The server returns the chat Id and a TraceSessionId, which are used for both the
            // trace entry and the chat window.
            var sessionResponse = await JaldaLinContext.Client.Servers.CurrentAsync.CreateNewPromptAgentTestChat(serializedDefs, JaldaLinContext.Client.UserContext.UsageId);
            AddTrace(new TraceItem($"Executing agent...")
            {
                TraceSessionId = sessionResponse.Result.TraceSessionId
            });

            StartChat(sessionResponse.Result.Id, sessionResponse.Result.TraceSessionId);
        }

        protected void AddTrace(TraceItem item)
        {
            // Sets the server name before writing. The write is skipped when Server is null, and
            // the cast throws if Server does not implement IServerManagement.
            item.ServerName = GetServerName();
            ((IServerManagement)Server)?.WriteTrace(item);
        }

        private string GetServerName()
        {
            // Cloud deployments use the current server's name, which may be null. Other
            // deployments use the local machine name with port.
            return JaldaLinContext.IsCloudDeployment ? JaldaLinContext.Client.Servers?.Current?.ServerInfo?.ServerName : ServerNameResolver.MachineNameWithPort;
        }

        /// <summary>
        /// Creates a AI Session and a chat window to execute an AI Template with an agent
        /// </summary>
        private static void StartChat(Guid id, long? traceSessionId = null)
        {
            // Reads the selected document again, so it must still be a DocumentWindowAiTemplate
            // when StartChat runs.
            var fileName = FilePath.GetFileName(((DocumentWindowAiTemplate)IdeManager.Instance.SelectedDocument).FileName);
            // For example, file name plan.xml and trace session 7 give "plan.xml - 7".
            var sessionName = $"{fileName} - {traceSessionId}";
            var aiChatClient = IdeManager.Instance.AiClient.ChatClient;

            // Not awaited: StartChat returns immediately and the chat is opened on a thread-pool
            // thread.
            Task.Run(async () =>
            {
                var result = await aiChatClient.StartChat(id, sessionName);
                // An empty Guid from the chat client means nothing was started, so no window is
                // shown.
                if (result == Guid.Empty)
                {
                    return;
                }
                
                // One licensed module out of the three is sufficient. A null LicenseManager leaves
                // every comparison false.
                if (JaldaLinContext.Client.LicenseManager?.CurrentPackage.IsItemLicensed(new AiModule()) == true ||
                    JaldaLinContext.Client.LicenseManager?.CurrentPackage.IsItemLicensed(new AiTemplateModule()) == true ||
                    JaldaLinContext.Client.LicenseManager?.CurrentPackage.IsItemLicensed(new AiPromptAgentModule()) == true)
                {
                    // The dockable window is touched only on the UI thread, through
                    // Dispatcher.Invoke.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        var aiAgentWindow = (AgentChatControlWPF)IdeManager.Instance.GetDockableWindowInnerControl("SelmerelInsights");
                        IdeManager.Instance.ActivateDockableWindow("SelmerelInsights");
                        aiAgentWindow.CreateNewSinglePromptTestChat(id, sessionName, traceSessionId);
                    });
                }
            });
        }
    }
}
