/*
 * Tree command that opens the builder control's layout settings. Its Enabled override adds no
 * condition, so availability follows the base command alone, and performing it simply calls
 * LayoutSettings on the builder.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Controls.DataTransfer.Wizards
{
    public class MetaTreeCommandLayoutSettingsWPF : MetaTreeCommandBaseWPF
    {
        public MetaTreeCommandLayoutSettingsWPF()
        {
            Name = "MetaTreeCommandLayoutSettings";
            Descriptor = Localizable.Commands.MetaTreeCommandRestRequestLayoutSetting;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.BodyProp);
        }

        public override bool Enabled
            => base.Enabled;

        protected override void Perform()
        {
            MetaObjectBuilderControl.LayoutSettings();
        }
    }
}
