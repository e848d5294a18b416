/*
 * Builds a ribbon-library button for one command link, copying label, image, enabled and checked
 * state, and the first shortcut's display text from the link's command at construction. A click
 * runs the core command, awaited if it is async, taken either from the bar command or from a
 * wrapped toolbar button. SetEnabled re-reads the enabled state later, and the label's underscore
 * is dropped once the control is initialized.
 */
using System.Drawing;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Wrappers;
using Selmerel.UserInterface.WPFWrappers.Helper;
using QuaneniaSoftware.Windows.Controls.Ribbon.Controls;
using Selmerel.UserInterface.Interfaces;
using Image = System.Drawing.Image;

namespace Selmerel.UserInterface.WPFWrappers.BarControls
{
    public class WPFMenuButton : QuaneniaSoftware.Windows.Controls.Ribbon.Controls.Button, IMenuButton
    {
        public WPFMenuButton(ISelmerelBarCommandLink commandLink)
        {
            // Blank or whitespace link text falls back to the command's text, e.g. link text " "
            // with command text "Save" gives "Save".
            Label = string.IsNullOrWhiteSpace(commandLink.Text) ? commandLink.CommandCore.Text : commandLink.Text;

            UiCommand = commandLink.CommandCore;

            ImageSourceSmall = commandLink.CommandCore.Image;

            // With no core command the button starts disabled, and IsChecked below likewise
            // defaults to false.
            IsEnabled = commandLink.CommandCore?.Command?.Enabled ?? false;

            Click += WPFMenuButton_Click;

            // Only the first shortcut is shown as gesture text; with none, InputGestureText keeps
            // its default.
            if (commandLink.CommandCore.Command?.ShortcutKeys?.Count > 0)
            {
                InputGestureText = commandLink.CommandCore.Command?.ShortcutKeys[0].ToDisplayString();
            }

            IsChecked = commandLink.CommandCore?.Command?.Checked ?? false;
        }

        private async void WPFMenuButton_Click(object sender, ExecuteRoutedEventArgs e)
        {
            if (!IsEnabled)
                return;

            Core.ICommand command = null;
            if (UiCommand.Command != null)
            {
                command = UiCommand.Command;
            }
            else
            {
                // On this path UiCommand must implement IIsBarCommandWrapper, and a command is
                // found only when the wrapped bar command is an IToolBarButton.
                var toolBarButton = ((IIsBarCommandWrapper)UiCommand)?.UiBarCommand as IToolBarButton;
                if (toolBarButton != null)
                    command = toolBarButton?.Command;
            }

            if (command == null)
                return;

            if (command.IsAsync)
            {
                await command.RunCommandAsync();
            }
            else
            {
                command.RunCommand();
            }
        }

        public ISelmerelBarCommand UiCommand { get; set; }

        public static SelmerelDynamicImage ToWpfImage(Image drawingImage)
        {
            return WPFUIHelper.ToWpfImage(drawingImage);
        }

        public void SetEnabled()
        {
            IsEnabled = UiCommand.Enabled;
        }

        /// <summary>
        /// Label is assigned in the constructor, so it is already set when this cleanup runs.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            FixShortcutChars();
        }

        /// <summary>
        /// ReplaceFirst is applied once, so an access-key underscore such as the one in "_Save"
        /// does not show in the label.
        /// </summary>
        private void FixShortcutChars()
        {
            var label = Label;
            if ((label?.IndexOf('_') ?? -1) != -1)
            {
                label = label.ReplaceFirst("_", "");
                Label = label;
            }
        }
    }
}
