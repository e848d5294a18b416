/*
 * Builds a ribbon-library popup button for one command link, copying label, image, enabled state
 * and first shortcut text from the link's command. Unlike WPFMenuButton it always uses the
 * command's text, reads Enabled from the bar command, wires no click handler and closes its popup
 * on click. The label's underscore is dropped after initialization, and SetEnabled refreshes the
 * enabled state.
 */
using System.Drawing;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Wrappers;
using Selmerel.UserInterface.WPFWrappers.Helper;
using QuaneniaSoftware.Windows.Controls.Ribbon.Controls;
using Image = System.Drawing.Image;

namespace Selmerel.UserInterface.WPFWrappers.BarControls
{
    public class WPFMenuPopupButton : PopupButton, IMenuButton
    {
        public WPFMenuPopupButton(ISelmerelBarCommandLink commandLink)
        {
            // Link text is ignored here; only the command's own text is used.
            Label = commandLink.CommandCore.Text;

            UiCommand = commandLink.CommandCore;

            ImageSourceSmall = commandLink.CommandCore.Image;

            IsEnabled = commandLink.CommandCore.Enabled;

            if (commandLink.CommandCore.Command?.ShortcutKeys?.Count > 0)
            {
                InputGestureText = commandLink.CommandCore.Command?.ShortcutKeys[0].ToDisplayString();
            }

            StaysOpenOnClick = false;
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            FixShortcutChars();
        }

        private void FixShortcutChars()
        {
            var label = Label;
            if ((label?.IndexOf('_') ?? -1) != -1)
            {
                label = label.ReplaceFirst("_", "");
                Label = label;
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
    }
}
