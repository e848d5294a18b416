/*
 * A popup toolbar button that wraps a command or is built from a category, name, text, full name
 * or tooltip. Setting Command to a non-null value applies a 20 by 20 image, taken from the toolbar
 * image or the menu image when that is null, plus the command's tooltip. The tooltip constructor
 * enables tooltips with the given text.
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
    public class ToolBarPopupButtonCommand : UiBarPopupButtonCommand, IToolbarButtonBase
    {
        private ICommand _Command;

        public ToolBarPopupButtonCommand(string category, string name, ICommand command)
            : base(category, name, command.MenuItemText, -1)
        {
            // Assigned through the property so that the image and tooltip are applied.
            Command = command;
        }

        public ToolBarPopupButtonCommand(ICommand command)
            : base(command.Category, command.Name, command.MenuItemText, -1)
        {
            Command = command;
        }

        public ToolBarPopupButtonCommand(string fullName)
            : base(fullName)
        { }

        public ToolBarPopupButtonCommand(string category, string name)
            : base(category, name, name, -1)
        { }

        public ToolBarPopupButtonCommand(string category, string name, string tooltipText)
            : base(category, name, name, -1)
        {
            ToolTipText = tooltipText;
            ToolTipEnabled = true;
        }

        public ToolBarPopupButtonCommand(string category, string name, string text, int imageIndex)
            : base(category, name, text, imageIndex)
        { }

        public override ICommand Command
        {
            get { return _Command; }
            set
            {
                // The command is stored before the properties are applied. Assigning null keeps
                // the previous image and tooltip.
                _Command = value;
                if (value != null)
                {
                    SetButtonProperties(value);
                }
            }
        }

        private void SetButtonProperties(ICommand command)
        {
            // Throws InvalidCastException if the selected image object is not an ImageSource.
            Image = IconManager.ResizeImage((ImageSource)(command.ToolbarImage ?? command.MenuImage), 20, 20);
            ToolTipText = command.TooltipText;
            ToolTipEnabled = true;
        }
    }
}
