using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    /// <summary>
    /// File-new entry that opens an empty LLM generation template.
    /// </summary>
    public class LLMGenerationNew : CommandBaseWPF
    {
        public LLMGenerationNew()
        {
            Name = nameof(LLMGenerationNew);
            Descriptor = Localizable.Commands.LLMGenerationTemplateCommandNew;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.LLMGenerate, ImageMode.Transparent);
        }

        protected override void Perform()
        {
            // Windows are registered by class name; DocumentWindowLLMGenerationTemplate (026) is still missing.
            IdeManager.Instance.CreateNewFileDocument("DocumentWindowLLMGenerationTemplate", new LLMGenerationDocument());
        }
    }
}
