/*
 * A MenuModifier bound to the IDE's main menu, taken from IdeManager.Instance at construction.
 */
using Selmerel.UserInterface.Interfaces.BarControls;

namespace Selmerel.IDE
{
    public class MainMenuModifier : MenuModifier
    {
        public MainMenuModifier(bool removeItemsOnDispose = true) : base(IdeManager.Instance.MainMenu, removeItemsOnDispose)
        {
        }
    }
}
