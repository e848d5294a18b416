/*
 * Shows a yes/no confirmation and, only on Yes, erases all destination maps of the owner's current
 * entity, then asks the owner to rebuild its mapping controls.
 */
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
    public class DataModelSyncMapCommandClearMapEntity : DataModelSyncMapCommandEntityBase
    {
        public DataModelSyncMapCommandClearMapEntity()
        {
            Descriptor = Localization.Localizable.Commands.DataModelMappingCommandClearMapFields;
            MenuImage = ToolbarImage =
                Selmerel.WindowsControls.IconManager.GetImage(Localization.Localizable.Images.ClearMapping);
        }

        protected override void Perform()
        {
            var result = WindowsControls.InfoBox.ShowYesNo(Localization.Localizable.Messages
                .ThisWouldEraseAllYourExistingMappings_AreYouSureYouWantToContinue.Text);
            // Answering No leaves every map untouched; SyncEntityOwner must be assigned before
            // Perform runs, as the toolbar builder does.
            if (result == DialogResult.Yes)
            {
                SyncEntityOwner.SyncSettings.ClearDestinationEntityMaps(SyncEntityOwner.Entity
                    .Name);
                SyncEntityOwner.RefreshMappingControls();
            }
        }
    }
}
