/*
 * A command that opens a new trading-partner document and starts a new partner in it, bound to
 * Ctrl+Shift+T. It inherits the "Edi" category from EdiMaintenanceCommand but replaces its
 * Perform, so it does not look for an open window.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    class EdiMaintenanceCommandNewPartnerProfile : EdiMaintenanceCommand
    {
        public EdiMaintenanceCommandNewPartnerProfile()
        {
            Name = "NewPartnerProfile";
            Descriptor = Localizable.Commands.EdiMaintenanceCommandNewPartnerProfile;

            var image = IconManager.GetImage(Localizable.Images.EdiPartner);
            ToolbarImage = image;
            MenuImage = image;

            ShortcutKeys.Add(AKeys.Control | AKeys.Shift | AKeys.T);
        }

        public override bool Enabled
        {
            get { return true; }
        }

        protected override void Perform()
        {
            var doc = (DocumentWindowPartnerWpf)IdeManager.Instance.CreateNewFileDocument("DocumentWindowPartnerWpf", true);

            doc.CreateNewPartner();
        }
    }
}
