/*
 * Adds a script panel toolbar command that expands every recipe by calling
 * SwitchExpandCollapseRecipes with false.
 */
using Selmerel.Localization;
using Selmerel.TransferFlowUI.Atl.DataPrepPropertyControl.ToolBarCommands;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Atl.DataPrepScriptPanel.ToolBarCommands;
public class ExpandScriptPanelCommand : CommandPropertiesToolBarCommandBase
    {
        public ExpandScriptPanelCommand()
        {
            Descriptor = Localizable.Commands.ExpandAllForScriptPanel;
            var image = IconManager.GetImage("DataPrepExpandRecipeIcon");
            ToolbarImage = MenuImage = image;
            IsAsync = false;
        }
    
        /// <summary>
        /// A null Controller turns the lifted comparison into null &gt; 0, which is false, so the
        /// button is disabled without a controller and when the command list is empty.
        /// </summary>
        public override bool Enabled => Controller?.UICommandList.Count > 0 ;

        protected override void Perform()
        {
            ScriptPanel?.SwitchExpandCollapseRecipes(false);
        }
    }
