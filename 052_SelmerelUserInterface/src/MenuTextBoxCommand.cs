/*
 * A ribbon text box that mirrors a bar text box command. Its width comes from the command, or 100
 * when the command gives zero or less. The text syncs both ways: user edits go to the command
 * through RaiseTextChanged, and command value changes are copied into Text. The Refreshing flag
 * keeps the two directions from echoing each other. Pressing Enter hands the key to the command
 * and then puts focus back on the box.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using QuaneniaSoftware.Windows.Controls.Ribbon.Controls;
using System.Windows.Threading;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WPFWrappers.Commands;
using Selmerel.Core;
using TextBox = QuaneniaSoftware.Windows.Controls.Ribbon.Controls.TextBox;

namespace Selmerel.UserInterface
{
    public class MenuTextBoxCommand : TextBox
    {
        /// <summary>
        /// Fallback width used when the command's Width is zero or negative.
        /// </summary>
        private double DefaultTextBoxWidth => 100;
        public ISelmerelBarTextBoxCommand UiCommand { get; set; }

        /// <summary>
        /// True while ControlValue is being copied into Text. The TextChanged event that this
        /// assignment raises is then not sent back to the command.
        /// </summary>
        private bool Refreshing
        {
            get;
            set;
        }

        public MenuTextBoxCommand(ISelmerelBarCommandLink commandLink)
        {
            // Runs first so the Mac style is in place before the properties below are set.
            SetMacStyleKey();

            UiCommand = (ISelmerelBarTextBoxCommand)commandLink.CommandCore;
            IsEnabled = UiCommand.Enabled;
            ToolTip = UiCommand.Command?.TooltipText;
            Height = 28;
            Width = UiCommand != null && UiCommand.Width > 0 ? UiCommand.Width : DefaultTextBoxWidth;
            // Assigned before TextChanged is subscribed, so the initial value is not reported back
            // to the command.
            Text = UiCommand.ControlValue;
            BorderThickness = new Thickness(0);
            Padding = new Thickness(2);
            TextChanged += MenuTextBoxCommand_TextChanged;
            UiCommand.ControlValueChanged += UiCommand_ControlValueChanged;

            this.KeyDown += MenuTextBoxCommand_KeyDown;
        }

        private void SetMacStyleKey()
        {
            if (!JaldaLinContext.IsMac) return;

            OverridesDefaultStyle = true;
            Style = (Style)FindResource("MacTextBoxStyleKey");
        }

        private void MenuTextBoxCommand_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key is Key.Return)
            {
                (UiCommand as WPFBarTextBoxCommand)?.HandleEnterKey(e);

                // Queued at Input priority, so focus returns to the box after whatever
                // HandleEnterKey does in the current key handling.
                Dispatcher.BeginInvoke(() => { ((TextBox)sender).Focus(); }, DispatcherPriority.Input);
            }
        }

        private void UiCommand_ControlValueChanged(object sender, EventArgs e)
        {
            if (Refreshing)
            {
                return;
            }
            // Example: the command's value changes to "5", Refreshing is set, Text becomes "5",
            // the resulting TextChanged returns early, and Refreshing is cleared.
            Refreshing = true;
            Text = UiCommand.ControlValue;
            Refreshing = false;
        }

        private void MenuTextBoxCommand_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Refreshing)
            {
                return;
            }
            (UiCommand as WPFBarTextBoxCommand)?.RaiseTextChanged(Text);
        }

        /// <summary>
        /// The finalizer unsubscribes both handlers from this box and from the command.
        /// </summary>
        ~MenuTextBoxCommand()
        {
            TextChanged -= MenuTextBoxCommand_TextChanged;
            UiCommand.ControlValueChanged -= UiCommand_ControlValueChanged;
        }
    }
}
