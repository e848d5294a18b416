/*
 * Command that removes the selected prompt. Both its toolbar and popup states use
 * CanRemoveOrRenameSelectedPrompt, so it applies only below the Prompts branch. Perform calls
 * DeletePrompt, which resolves the prompt's index and raises PromptRemoved, and does nothing when
 * the index is -1.
 */
using Selmerel.BaseControls;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Factory;

namespace Selmerel.WindowsControls
{
    internal class LLMTemplateCommandDeletePrompt : LLMTemplateLayoutCommandBase
    {
        public LLMTemplateCommandDeletePrompt(LLMGenerationLayoutBrowser layoutControl) : base(layoutControl)
        {
            Name = "Delete Prompt";
            Description = "Delete Prompt";
            Descriptor = Localizable.Commands.LLMLayoutTemplateCommandDeletePrompt;
            var menuImage = IconManager.GetImage(Localizable.Images.Delete);
            var imageObject = (object)menuImage;
            ToolbarImage = menuImage;
            MenuImage = imageObject;
        }

        public override bool PopupEnabled => layoutBrowser.CanRemoveOrRenameSelectedPrompt();

        public override bool Enabled => layoutBrowser.CanRemoveOrRenameSelectedPrompt();

        protected override void Perform()
        {
            layoutBrowser.DeletePrompt();
        }
    }
}
