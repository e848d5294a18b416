/*
 * Toolbar builder for the template view; in the code shown, the constructor keeps nothing from the
 * view and AddToolbarCommands reads the bar manager without adding any commands.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.TransferFlowUI.AI.Views;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.AI
{
    public class AiTemplateToolbarBuilder : ToolBarBuilderBase
    {
        public AiTemplateToolbarBuilder(TemplateView templateView)
        {

        }

        public void AddToolbarCommands(ISelmerelBarCommandCollection commandLinks)
        {
            var barControl = IdeManager.BarManager;
        }
    }
}
