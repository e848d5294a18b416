/*
 * Command that starts renaming the selected prompt, and it is enabled by the same rule as deleting
 * a prompt. Perform only opens the tree's inline editor. The rename is reported when the edit
 * ends, through AfterRename, which raises PromptRename with the sibling index and the new label.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Factory;

namespace Selmerel.WindowsControls
{
    internal class LLMTemplateCommandRenamePrompt : LLMTemplateLayoutCommandBase
    {
        public LLMTemplateCommandRenamePrompt(LLMGenerationLayoutBrowser layoutControl) : base(layoutControl)
        {
            Name = "Rename Prompt";
            Description = "Rename Prompt";
            Descriptor = Localizable.Commands.LLMLayoutTemplateCommandRenamePrompt;
            var menuImage = IconManager.GetImage(Localizable.Images.Rename16);
            var imageObject = (object)menuImage;
            ToolbarImage = menuImage;
            MenuImage = imageObject;
        }

        public override bool PopupEnabled => layoutBrowser.CanRemoveOrRenameSelectedPrompt();

        public override bool Enabled => layoutBrowser.CanRemoveOrRenameSelectedPrompt();

        protected override void Perform()
        {
            layoutBrowser.EditPromptName();
        }
    }
}
