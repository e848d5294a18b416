/*
 * Defines the IDE command that opens the chat tool window. Construction sets the command's
 * category and name, one icon shared by the menu and the toolbar, and the descriptor used as the
 * window title. Performing the command looks up a fixed dockable window key, makes that tool
 * window float with its width sized to content, and then activates it. Lookup failures show up as
 * an error toast instead of propagating.
 */
using Selmerel.IDE;
using Selmerel.IDE.BaseWPF;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System;

namespace Selmerel.Controls
{
    public class AiChatCommand : CommandBaseWPF
    {
        public AiChatCommand()
        {
            Category = "AiChat";
            Name = nameof(AiChatCommand);
            var image = IconManager.GetImage(Localizable.Images.SelmerelAiAssistButtonIcon);
            MenuImage = image;
            ToolbarImage = image;
            Descriptor = Localizable.Commands.AiChatDockableWindow; //we need a title for the window
        }

        private void ActivateGitBookChatBotControl()
        {
            string key = "GitBookChatBotControl";

            SetToolWindowStateAndSize(key);
            IdeManager.Instance.ActivateDockableWindow(key, true);
        }

        private void SetToolWindowStateAndSize(string key)
        {
            // Both registries must know the key: the IDE's dockable windows and the WPF dock
            // manager's tool windows. A miss in either one throws with the localized not-found
            // message.
            if (!IdeManager.Instance.DockableWindows.ContainsKey(key) || !((IdeManagerWpf)IdeManager.Instance).DockManager.ToolWindows.Contains(key))
            {
                throw new Exception(string.Format(Localizable.Messages.DockableWindowP0WasNotFound.Text, key));
            }

            var dockableWindow = IdeManager.Instance.DockableWindows[key];

            var toolWindow = ((IdeManagerWpf)IdeManager.Instance).DockManager.ToolWindows[key];
            toolWindow.SizeToContentModes = QuaneniaSoftware.Windows.Controls.Docking.SizeToContentModes.Width;
            toolWindow.State = QuaneniaSoftware.Windows.Controls.Docking.DockingWindowState.Floating;
        }

        public override bool Enabled => true;

        protected override void Perform()
        {
            try
            {
                ActivateGitBookChatBotControl();
            }
            catch (Exception ex)
            {
                ToastNotification.ShowError(ex);
            }
        }
    }
}
