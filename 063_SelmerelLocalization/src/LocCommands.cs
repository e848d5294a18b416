/*
 * Declares the list type for localizable commands and the command entry, which carries menu item
 * text and tooltip text.
 */
using System.Xml.Serialization;

namespace Selmerel.Localization
{
    public partial class LocCommands : LocNamedObjectList<LocalizableCommand>
    {
    }

    public class LocalizableCommand : LocNamedBase
    {
        public LocalizableCommand()
        {
        }

        /// <summary>
        /// Copies only the two text properties; inherited members keep their defaults, and a null
        /// source throws.
        /// </summary>
        public LocalizableCommand(LocalizableCommand source)
        {
            MenuItemText = source.MenuItemText;
            TooltipText = source.TooltipText;
        }

        public string MenuItemText { get; set; }
        public string TooltipText { get; set; }
    }
}
