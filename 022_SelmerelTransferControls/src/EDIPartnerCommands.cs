/*
 * Commands for an EDI partner document window, with one command that generates a test data file
 * through the DocumentWindowPartner held in Control. The base sets the category and the default
 * Transfer16 image, and its PopupEnabled mirrors Enabled.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public abstract class EDIPartnerCommandBase : CommandBase
    {
        public EDIPartnerCommandBase()
        {			
			this.Category = "EDIPartnerCommands";
            this.MenuImage = this.ToolbarImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.Transfer16);
        }

        public DocumentWindowPartner Control { get; set; }

        public override bool PopupEnabled
        {
            get
            {
                return this.Enabled;
            }
        }
    }
    
    public class EdiPartnerCommandGenerateTestData : EDIPartnerCommandBase
    {
        public EdiPartnerCommandGenerateTestData()
        {
            // The descriptor is built here instead of being taken ready-made. Its menu text reuses
            // the tooltip text of the localized command entry.
            this.Descriptor = new LocalizableCommand { MenuItemText = Selmerel.Localization.Localizable.Commands.EdiPartnerCommandGenerateTestData.TooltipText };
            this.MenuImage = this.ToolbarImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.IconMissing16);
        }

        protected override void Perform()
        {
            Control.GenerateTestDataFile();
        }
    }
}
