using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.WrapperContainers.Commands;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Toolbar combo of the diagram zoom: percentages from 25% to 300% plus fit, zoom-in and
    /// zoom-out entries; enabled state follows the owning command.
    /// </summary>
    public class ZoomComboBoxCommand : UiBarComboBoxCommand, IToolBarButton
    {
        public static readonly string _FitToWindow = Localizable.Strings.FitToWindow;
        public static readonly string _ZoomIn = Localizable.Strings.ZoomIn;
        public static readonly string _ZoomOut = Localizable.Strings.ZoomOut;

        private ICommand _Command;

        public ZoomComboBoxCommand(ICommand command) : base("Diagram", "ZoomCombo", Localizable.Menu.Zoom, -1)
        {
            _Command = command;

            Items.AddRange(new[] { "25%", "50%", "75%", "100%", "125%", "150%", "200%", "300%", _FitToWindow, _ZoomIn, _ZoomOut });
            Width = 70;
            ControlValue = "100%";
        }

        ICommand IToolBarButton.Command
        {
            get => _Command;
            set => _Command = value;
        }

        void IToolBarButton.SetEnabled()
        {
            Enabled = _Command.IsAllowed;
        }

        void IToolBarButton.SetChecked()
        {
        }

        public void Clean()
        {
        }
    }
}
