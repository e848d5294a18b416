/*
 * Tree command that starts layout generation from sample text on the builder control. It is
 * enabled only while the base command is enabled and the builder allows its sample and default
 * layout commands; one image serves both menu and toolbar.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Controls.DataTransfer.Wizards
{
    public class MetaTreeCommandGenerateLayoutViaSampleTextWPF : MetaTreeCommandBaseWPF
    {
        public MetaTreeCommandGenerateLayoutViaSampleTextWPF()
        {
            Name = "GenerateLayoutViaSampleText";
            Descriptor = Localizable.Commands.MetaTreeCommandGenerateLayoutViaSampleText;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.GenerateLayoutViaText);
        }

        public override bool Enabled
            => base.Enabled && MetaObjectBuilderControl.EnableSampleAndDefaultLayoutCommand;

        protected override void Perform()
        {
            MetaObjectBuilderControl.GenerateLayoutViaSampleTextOptionSelected();
        }
    }
}
