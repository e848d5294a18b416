/*
 * Command that puts the IDE's toolbars into user customization mode using the
 * AllowUserCustomizeNoStartup setting.
 */
using Selmerel.UserInterface.Enums;
using Selmerel.Localization;

namespace Selmerel.IDE
{
    public class ToolCommandCustomize : StandardCommand
    {
        public ToolCommandCustomize()
        {
            Category = "Tools";
            Name = "Customize";
            Descriptor = Localizable.Commands.ToolCommandCustomize;
        }

        protected override void Perform()
        {
            IdeManager.Instance.BarManager.CustomizeMode = SelmerelBarCustomizeMode.AllowUserCustomizeNoStartup;
        }
    }
}
