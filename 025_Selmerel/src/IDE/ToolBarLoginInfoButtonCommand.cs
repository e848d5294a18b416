/*
 * A login-info toolbar button that can wrap a command. Setting Command to a non-null value sets a
 * 20 by 20 image from the command's toolbar image, or else its menu image, along with the
 * command's tooltip. Constructors without a command use the name as text, and the tooltip overload
 * turns tooltips on with the given text.
 */
using System.Diagnostics;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.UserInterface.WrapperContainers.Commands;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.Interfaces;
using IconManager = Selmerel.WindowsControls.IconManager;

namespace Selmerel.IDE
{
    [DebuggerDisplay("{GetType().Name} {FullName}")]
    public class ToolBarLoginInfoButtonCommand : UiBarLoginInfoButtonCommand, IToolbarButtonBase
    {
        private ICommand _Command;

        public ToolBarLoginInfoButtonCommand(string category, string name, ICommand command)
            : base(category, name, command.MenuItemText, -1)
        {
            Command = command;
        }

        public ToolBarLoginInfoButtonCommand(ICommand command)
            : base(command.Category, command.Name, command.MenuItemText, -1)
        {
            Command = command;
        }

        public ToolBarLoginInfoButtonCommand(string category, string name)
            : base(category, name, name, -1)
        { }

        public ToolBarLoginInfoButtonCommand(string category, string name, string tooltipText)
            : base(category, name, name, -1)
        {
            ToolTipText = tooltipText;
            ToolTipEnabled = true;
        }

        public ToolBarLoginInfoButtonCommand(string category, string name, string text, int imageIndex)
            : base(category, name, text, imageIndex)
        { }

        /// <summary>
        /// Null can be assigned; it clears the command while keeping the earlier image and tooltip.
        /// </summary>
        public ICommand Command
        {
            get { return _Command; }
            set
            {
                _Command = value;
                if (value != null)
                {
                    SetButtonProperties(value);
                }
            }
        }

        private void SetButtonProperties(ICommand command)
        {
            // The explicit cast throws if the chosen image is not an ImageSource. When both images
            // are null, null is passed to ResizeImage.
            Image = IconManager.ResizeImage((ImageSource)(command.ToolbarImage ?? command.MenuImage), 20, 20);
            ToolTipText = command.TooltipText;
            ToolTipEnabled = true;
        }
    }
}
