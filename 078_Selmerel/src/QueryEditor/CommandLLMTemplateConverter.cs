/*
 * Converts a saved LLM generation template file in place. The file is read as an
 * LlmGenerationTemplate, its Name is replaced by the file name, and its fields are copied into the
 * LlmGenerationTemplate of a new LLMGenerationDocument, which is written back to the same path.
 */
using System.Runtime;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    public class LlmGenerationTemplate
    {
        public string Name { get; set; }

        public PromptList  Prompts        { get; set; }

        public RecordLayout InputLayout { get; set; }

        /// <summary>
        /// Layout is an alias that reads and writes OutputLayout, so both names always hold the
        /// same value.
        /// </summary>
        public RecordLayout Layout
        {
            get => OutputLayout;
            set => OutputLayout = value;
        }

        public RecordLayout OutputLayout { get; set; }

        public LlmGeneratorCardinalityType CardinalityType { get; set; }

        /// <summary>
        /// A template created without setting AiProvider reports OpenAi.
        /// </summary>
        public string AiProvider { get; set; } = "OpenAi"; 
    }


    class CommandLLMTemplateConverter : DevCommandBase
{
	public CommandLLMTemplateConverter()
	{
		Category = "Development";
		Name = nameof(CommandLLMTemplateConverter);
		Descriptor = new LocalizableCommand
		{
			MenuItemText = Localizable.Strings.LLMTemplateConverter,
		};

        ImageSource image = IconManager.MissingIconImage;
		MenuImage = image;

        ToolbarImage = image;
	}

	public override bool Enabled
	{
		get { return true; }
	}

	public override bool PopupEnabled
	{
		get { return true; }
	}

	protected override void Perform()
	{
		try
		{
			var dialog = new FormTemplateSourceControlWpf();
			var result = dialog.ShowDialog();
			// ShowDialog returns a nullable bool. Only an explicit true continues, so a cancelled
			// or closed dialog does nothing.
			if (result == true)
			{
				
				var template = XmlConverter.XmlFileToClassObject<LlmGenerationTemplate>(dialog.FilePath.Path);

				// Whatever Name the file held is replaced by the file name without its extension;
				// for example, C:\t\Summary.xml gives Summary.
				template.Name = FilePath.GetFileNameWithoutExtension(dialog.FilePath.Path);

				// The nested initializer without new sets properties on the template object the
				// document already holds, so that object must be non-null after construction or
				// this line throws.
				XmlConverter.ClassObjectToXml(new LLMGenerationDocument
				{
					LlmGenerationTemplate =
				            {
                                Name = template.Name,
                                InputLayout = template.InputLayout,
                                OutputLayout = template.OutputLayout,
                                CardinalityType = template.CardinalityType,
                                Prompts = template.Prompts,
                                AiProvider = template.AiProvider,
                            },

				}, dialog.FilePath.Path);

				// Shown only after the write back over the source file has completed without an
				// exception.
				InfoBoxWPF.ShowMessage("Converted Successfully");
            }
		}
		catch (System.Exception ex)
		{
			InfoBoxWPF.ShowError(ex);
		}
	}
}
}
