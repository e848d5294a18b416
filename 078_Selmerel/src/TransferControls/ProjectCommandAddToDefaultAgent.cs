using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Versioning;
using Selmerel.WindowsControls;
using Selmerel.DataContracts;
using System;
using System.Windows;
using System.Threading.Tasks;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Registers the selected project file with the current server as a built-in default agent.
    /// </summary>
    class ProjectCommandAddToDefaultAgent : ProjectCommandDeployBase
    {
        public ProjectCommandAddToDefaultAgent()
        {
            Descriptor = Commands.ProjectCommandAddToDefaultAgent;
        }

        protected override bool CanEnable() => CurrentItem is ProjectItemFile;

        /// <summary>
        /// async void: exceptions after an await are caught only by the try here, so keep all work
        /// inside it.
        /// </summary>
        protected override async void Perform()
        {
            try
            {
                // Stops only on an explicit No; a missing agent or a failed check both count as
                // Yes.
                if(await CheckItemAlreadyExistsAsDefaultAgent() == MessageBoxResult.No) return;

                var filePath = CurrentItem?.GetItemPath();
                var projectPath = Controller.ProjectFilePath;
                var server = JaldaLinContext.Client.Servers.CurrentAsync;

                // The server call runs on the thread pool to keep the UI responsive; the new agent
                // takes effect only after a server restart.
                await Task.Run(() => server.AddBuiltInAgent(new DefaultAgentAddDTO { AgentPath = filePath, ProjectPath = projectPath }));
                ToastNotification.ShowSuccess("File has been successfully added as Default Agent. Kindly restart the server for changes to reflect.");
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e);
            }
        }

        private async Task<MessageBoxResult> CheckItemAlreadyExistsAsDefaultAgent()
        {
            try
            {
                var filePath = CurrentItem?.GetItemPath();
                var projectPath = Controller.ProjectFilePath;
                var server = JaldaLinContext.Client.Servers.CurrentAsync;
                var task = await Task.Run(() => server.DefaultAgentExists(new DefaultAgentAddDTO { AgentPath = filePath, ProjectPath = projectPath }));
                // Result blocks until the inner task finishes; the awaited Task.Run yielded that
                // task itself.
                var fileExists = task.Result;
                
                if (fileExists)
                {
                    return InfoBoxWPF.ShowWarningYesNo(Messages.DoYouWantToOverwriteTheDefaultAgent.Text);
                }
                return MessageBoxResult.Yes;
            }
            catch (Exception)
            {
                // If the existence check fails, the add goes ahead without asking.
                return MessageBoxResult.Yes;
            }
        }
    }
}
