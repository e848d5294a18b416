/*
 * Command that adds a prompt. It is enabled only when an object node is selected somewhere under
 * the Prompts branch. Perform only calls AddPrompt, which raises PromptAdded with empty arguments.
 */
using Selmerel.BaseControls;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Factory;

namespace Selmerel.WindowsControls
{
    public class LLMTemplateCommandAddPrompt : LLMTemplateLayoutCommandBase
    {
        public LLMTemplateCommandAddPrompt(LLMGenerationLayoutBrowser layoutControl) : base(layoutControl)
        {
            Name = "Add Prompt";
            Description = "Add Prompt";
            Descriptor = Localizable.Commands.LLMLayoutTemplateCommandAddPrompt;
            var menuImage = IconManager.GetImage(Localizable.Images.Add);
            var imageObject = (object)menuImage;
            ToolbarImage = menuImage;
            MenuImage = imageObject;
        }

        public override bool Enabled => IsEnabled();

        private bool IsEnabled()
        {
            return TreeHasSelectedNode() && layoutBrowser.CanAddPromptNode();
        }

        private bool TreeHasSelectedNode()
        {
            var networkTree = layoutBrowser.LLMGenerationTree;

            return networkTree != null && networkTree.SelectedNode is ObjectNode;
        }

        protected override void Perform()
        {
            // Unlike the layout commands, this sends no node or DTO; the subscriber of PromptAdded
            // decides where the new prompt goes.
            layoutBrowser.AddPrompt();
        }
    }
}
