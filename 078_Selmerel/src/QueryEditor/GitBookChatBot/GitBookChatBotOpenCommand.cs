/*
 * Registers a toolbar and menu command, with the assistant icon, that opens the chat window. When
 * run it checks that both the IDE and the dock manager know the window key, shows the window as a
 * document sized to its content's width, then activates it; any exception becomes a toast.
 */
using System;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Controls.Docking;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor.GitBookChatBot
{
    public class GitBookChatBotOpenCommand : CommandBaseWPF
    {
        public GitBookChatBotOpenCommand()
        {
            Category = "GitBookChatBot";
            Name = "GitBookChatBotOpenCommand";
            ImageSource image = IconManager.GetImage(Localizable.Images.SelmerelAiAssistButtonIcon);
            MenuImage = image;
            ToolbarImage = image;
            Descriptor = Localizable.Commands.GitBookChatBotOpenDockableWindow;
        }

        /// <summary>
        /// Enabled and allowed unconditionally, so the command is always available.
        /// </summary>
        public override bool Enabled => true;

        public override bool IsAllowed => true;

        protected override void Perform()
        {
            try
            {
                ActivateGitBookChatBotControl();
            }
            catch (Exception exception)
            {
                ToastNotification.ShowError(exception);
            }
        }

        private void ActivateGitBookChatBotControl()
        {
            // The state and size are set before activation, so the window opens already docked as
            // a document.
            SetToolWindowStateAndSize("GitBookChatBotControl");
            IdeManager.Instance.ActivateDockableWindow("GitBookChatBotControl", true);
        }

        private void SetToolWindowStateAndSize(string key)
        {
            // Both registries must know the key before the Quanenia window is changed; otherwise a
            // localized not-found message is thrown and Perform shows it as a toast.
            if (!IdeManager.Instance.DockableWindows.ContainsKey(key) || 
                    !((IdeManagerWpf)IdeManager.Instance).DockManager.ToolWindows.Contains(key))
                throw new Exception(string.Format(Localizable.Messages.DockableWindowP0WasNotFound.Text, key));

            var externalWindow = IdeManager.Instance.DockableWindows[key];
            var toolWindow = (IdeManager.Instance as IdeManagerWpf)!.DockManager.ToolWindows[key];
            // Only the width follows the content; the height is left to the docking layout.
            toolWindow.SizeToContentModes = SizeToContentModes.Width;
            toolWindow.State = DockingWindowState.Document;
        }
    }
}
