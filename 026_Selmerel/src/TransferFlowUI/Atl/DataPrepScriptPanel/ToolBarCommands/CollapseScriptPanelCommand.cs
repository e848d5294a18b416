/*
 * Adds a script panel toolbar command that collapses every recipe by calling
 * SwitchExpandCollapseRecipes with true.
 */
using Selmerel.Localization;
using Selmerel.TransferFlowUI.Atl.DataPrepPropertyControl.ToolBarCommands;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Atl.DataPrepScriptPanel.ToolBarCommands;
public class CollapseScriptPanelCommand : CommandPropertiesToolBarCommandBase
    {
        public CollapseScriptPanelCommand()
        {
            Descriptor = Localizable.Commands.CollapseAllForScriptPanel;
            var image = IconManager.GetImage("DataPrepCollapseRecipeIcon");
            ToolbarImage = MenuImage = image;
            IsAsync = false;
        }
    
        /// <summary>
        /// A null Controller turns the lifted comparison into null &gt; 0, which is false, so the
        /// button is disabled when there is no controller as well as when the command list is
        /// empty.
        /// </summary>
        public override bool Enabled => Controller?.UICommandList.Count > 0 ;

        protected override void Perform()
        {
            ScriptPanel?.SwitchExpandCollapseRecipes(true);
        }
    }
