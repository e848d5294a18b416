/*
 * Browser node for one data model sync setting whose rename is applied to the setting and to its
 * list. The setting's name changes first, then the list is written under the pre-edit Text key,
 * and the node's Name is updated only when neither step throws. On a TransferException, the
 * setting's name is restored from Text and the edit is cancelled.
 */
using System.Windows.Forms;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;


namespace Selmerel.TransferControls
{
    public class SyncSettingsNode:BaseNode
    {
        public DataModelSyncSettingList SyncSettingList { get; set; }
        public DataModelSyncSetting SyncSetting { get; set; }

        public SyncSettingsNode(DataModelSyncSetting syncSetting, DataModelSyncSettingList syncSettingList):base(syncSetting.Name)
        {
            SyncSetting = syncSetting;
            SyncSettingList = syncSettingList;
            Renamable = true;
            ImageKey = SelectedImageKey = Strings.SyncSettings;
        }

        public override void HandleAfterEdit(NodeLabelEditEventArgs e)
        {
            if (e.CancelEdit || e.Label == null)
            {
                Text = Name;
                return;
            }
            
            try
            {
                SyncSetting.Name = e.Label;
                SyncSettingList[Text] = SyncSetting;                
                Name = e.Label;
            }
            catch (TransferException ex)
            {
                // During the after-edit handler Text still holds the pre-edit label, so the
                // setting gets back its old name.
                SyncSetting.Name = Text;
                e.CancelEdit = true;
                InfoBox.ShowError(ex);
            }

        }
    }
}
