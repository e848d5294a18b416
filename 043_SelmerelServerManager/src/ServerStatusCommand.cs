/*
 * A toolbar button whose inner command checks server reachability every time its Enabled state is
 * read, and shows the result on the toolbar. Each read stores the state in static fields and
 * refreshes the Server Explorer status only when the up/down state changes. It then sets the
 * Connected or Disconnected image and tooltip on the toolbar link found by the key Category.Name.
 * The inner command always reports enabled, and performing it does nothing.
 */
using System.Text;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ServerStatusCommand : ToolBarButtonCommand
    {
        private readonly ServerCheckCommand _serverCheckCommand;

        public ServerStatusCommand(string category, string name) : base(category, name, new ServerCheckCommand())
        {
            // A second instance is created here, stored in the field and assigned to Command,
            // after the base constructor has received its own instance.
            _serverCheckCommand = new ServerCheckCommand();
            Command = _serverCheckCommand;
        }
        private class ServerCheckCommand : CommandBaseWPF
        {
            /// <summary>
            /// Static, so the image state is shared by all ServerCheckCommand instances; true means
            /// the server is connected.
            /// </summary>
            private static bool _defaultImage = true;
            /// <summary>
            /// The last seen down state, also shared; it starts false (up), so a first check that
            /// finds the server down triggers an explorer refresh.
            /// </summary>
            private static bool _previousServerDownState = false;

            public ServerCheckCommand()
            {
                Category = "ServerStatus";
                Name = "ServerStatus";
                MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Connected);
                Descriptor = Localizable.Commands.ServerStatus;
            }

            /// <summary>
            /// Reading Enabled is the polling hook: every read runs the check along with its
            /// toolbar and explorer side effects.
            /// </summary>
            public override bool Enabled => CheckServerStatus();

            private bool CheckServerStatus()
            {
                bool isServerDown = IsServerDown();

                _defaultImage = !isServerDown;
                // For example, going from up to down sets the stored state to true and refreshes
                // the explorer once, and further down readings do nothing more until the server is
                // back up.
                if (_previousServerDownState != isServerDown)
                {
                    _previousServerDownState = isServerDown;
                    TriggerServerExplorerRefresh();
                }

                UpdateToolbarImage();
                // The button stays enabled whatever the server state is.
                return true;
            }

            private static void TriggerServerExplorerRefresh()
            {
                // Any failure while finding or refreshing the explorer is swallowed, so the status
                // check carries on to the image update.
                try
                {
                    // If the explorer is not a ServerExplorerWPF, the as-cast gives null and the
                    // refresh is skipped, as it is when there is no current server URI.
                    var explorer = IdeManager.Instance.GetDockableWindowInnerControl("ServerExplorer") as ServerExplorerWPF;
                    if (explorer != null && JaldaLinContext.Client.Servers.CurrentServerUri != null)
                    {
                        explorer.RefreshServerStatus(JaldaLinContext.Client.Servers.CurrentServerUri);
                    }
                }
                catch { }
            }

            private void UpdateToolbarImage()
            {
                // Builds the link key as Category.Name, which here is "ServerStatus.ServerStatus".
                var sb = new StringBuilder();
                sb.Append(Category);
                sb.Append(".");
                sb.Append(Name);

                UpdateImage(sb.ToString());
            }

            private static void UpdateImage(string command)
            {
                ISelmerelDockableToolBar toolBar = IdeManager.Instance.UpdatesToolBar;
                var linkIndex = toolBar.CommandLinks.IndexOf(command, false);
                // If the button is not on the updates toolbar, nothing is changed.
                if (linkIndex < 0)
                {
                    return;
                }

                ISelmerelBarCommandLink link = toolBar.CommandLinks[linkIndex];

                // The image and the tooltip both follow _defaultImage, so they always show the
                // same state.
                link.CommandCore.Image = GetCommandImage();
                link.CommandCore.ToolTipText = _defaultImage
                    ? Localizable.Strings.ServerConnected
                    : Localizable.Strings.ServerDisconnected;

                toolBar.Invalidate(UserInterface.Enums.SelmerelInvalidationLevels.Visual,
                    UserInterface.Enums.SelmerelInvalidationTypes.ReassignCommand);
                toolBar.UpdateLayout();
            }

            private static ImageSource GetCommandImage()
            {
                return IconManager.GetImage(_defaultImage
                    ? Localizable.Images.Connected
                    : Localizable.Images.Disconnected);
            }

            /// <summary>
            /// Clicking does nothing; the command is used only for its Enabled polling.
            /// </summary>
            protected override void Perform() { }
        }
    }
}
