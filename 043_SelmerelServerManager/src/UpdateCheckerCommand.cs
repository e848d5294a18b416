/*
 * Provides a toolbar button that compares the running client's version with the latest client
 * version reported by the current server. The nested command's Perform runs the check and shows
 * toast messages, while its Enabled getter runs the same check silently. Either way, the toolbar
 * entry's image and tooltip are updated. A static _defaultImage flag carries the result to the
 * image lookup and becomes false once an update has been seen.
 */
using System.Reflection;
using System.Text;

using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.WindowsControls;
using Selmerel.Core;
using System;
using static Selmerel.Localization.Localizable;
using Selmerel.UserInterface.Enums;

namespace Selmerel.ServerManager
{
    public class UpdateCheckerCommand : ToolBarButtonCommand
    {
        /// <summary>
        /// Version of the entry assembly, or "1.0.0" when the assembly or its version is missing.
        /// </summary>
        private static readonly string _currentVersion = Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "1.0.0";

        readonly UpdateCheckCommand? _updateCheckCommand;

        public UpdateCheckerCommand(string category, string name)
            : base(category, name, new UpdateCheckCommand())
        {
            // Command is pointed at the instance kept in this field after the base constructor has
            // run.
            _updateCheckCommand = new UpdateCheckCommand();
            Command = _updateCheckCommand;
        }

        class UpdateCheckCommand : CommandBaseWPF
        {
            /// <summary>
            /// Shared by all instances: true selects the plain update icon and tooltip, false the
            /// update-available ones. Nothing in this class sets it back to true.
            /// </summary>
            private static bool _defaultImage = true;

            public UpdateCheckCommand()
            {
                Category = "UpdateStatus";
                Name = "Check for Updates";

                var image = IconManager.GetImage(Images.Update);
                var toolbarImage = (object)image;
                MenuImage = image;
                ToolbarImage = toolbarImage;
                Descriptor = Commands.UpdateCheck;
            }

            /// <summary>
            /// Every read of Enabled runs a silent version check and refreshes the toolbar image;
            /// the result is always true.
            /// </summary>
            public override bool Enabled => PerformCheckVersion(false);

            /// <summary>
            /// Builds the lookup key "UpdateStatus.Check for Updates" from Category and Name.
            /// </summary>
            private void UpdateToolbarImage()
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(Category);
                sb.Append(".");
                sb.Append(Name);

                UpdateImage(sb.ToString());
            }

            private static void UpdateImage(string command)
            {
                ISelmerelDockableToolBar toolbar = IdeManager.Instance.UpdatesToolBar;

                // An index below zero means the link is not on the toolbar, so nothing is changed.
                var commandIndex = toolbar.CommandLinks.IndexOf(command, false);
                if (commandIndex < 0)
                {
                    return;
                }
                ISelmerelBarCommandLink commandLink = toolbar.CommandLinks[commandIndex];

                commandLink.CommandCore.Image = GetCommandImage();
                commandLink.CommandCore.ToolTipText = _defaultImage ? "Check for Updates" : "Update Available";

                // Invalidating and re-laying out the toolbar makes the new image and tooltip show.
                toolbar.Invalidate(SelmerelInvalidationLevels.Content, SelmerelInvalidationTypes.DefaultCommandCompatibilityTypes);
                toolbar.UpdateLayout();
            }

            private static System.Windows.Media.ImageSource GetCommandImage()
            {
                var image = IconManager.GetImage(_defaultImage ? Images.Update : Images.Update2);
                return image;
            }

            protected override void Perform()
            {
                try
                {
                    PerformCheckVersion();
                }
                catch (Exception ex)
                {
                    InfoBoxWPF.ShowError(ex);
                }
            }

            /// <summary>
            /// Sets _defaultImage to false when an update exists, optionally shows a toast, then
            /// refreshes the image; it always returns true, which Enabled passes on.
            /// </summary>
            private bool PerformCheckVersion(bool shouldGiveToast = true)
            {
                if (IsUpdateAvailable())
                {
                    _defaultImage = false;
                    if (shouldGiveToast)
                    {
                        ToastNotification.ShowUpdateAvailable(Messages.UpdateAvailable.Text, null);
                    }
                }
                else
                {
                    if (shouldGiveToast)
                    {
                        ToastNotification.ShowSuccess(Messages.ClientAlreadyUpdated.Text);
                    }
                }

                UpdateToolbarImage();

                return true;
            }

            private bool IsUpdateAvailable()
            {
                try
                {
                    // A missing reported version is treated as no update.
                    if (JaldaLinContext.Client.Servers.Current.ServerInfo.LatestClientVersion == null)
                    {
                        return false;
                    }

                    var current = Version.Parse(_currentVersion);
                    var server = Version.Parse(JaldaLinContext.Client.Servers.Current.ServerInfo.LatestClientVersion);
                    return current < server;
                }
                catch (Exception)
                {
                    // Parse errors, or a missing server, server info or client object, all count
                    // as no update.
                    return false;
                }
            }
        }
    }
}
