/*
 * Tree node for a sync setting that supports in-place renaming of the setting and of its list
 * entry.
 */
using Selmerel.BaseControls;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI
{
    public class SyncSettingsNode : BaseNode
    {
        public DataModelSyncSettingList SyncSettingList { get; set; }
        public DataModelSyncSetting SyncSetting { get; set; }

        public SyncSettingsNode(DataModelSyncSetting syncSetting,
            DataModelSyncSettingList syncSettingList) : base(syncSetting.Name)
        {
            SyncSetting = syncSetting;
            SyncSettingList = syncSettingList;

            Renamable = true;
            ImageKey = Localization.Localizable.Strings.SyncSettings;
        }

        /// <summary>
        /// Cancel or a null label only resets the header to Name. Otherwise the setting is renamed
        /// and stored under the node's Text key, and Name changes only after both steps succeed. On
        /// TransferException the setting's name is set back from Text, the edit is cancelled and
        /// the error is shown.
        /// </summary>
        public override void HandleAfterEdit(RenameNodeEventArgs e)
        {
            if (e.CancelEdit ||
                e.Label == null)
            {
                HeaderText = Name;
                return;
            }

            try
            {
                SyncSetting.Name = e.Label;
                SyncSettingList[Text] = SyncSetting;
                Name = e.Label;
            }
            catch (TransferException exception)
            {
                SyncSetting.Name = Text;
                e.CancelEdit = true;
                InfoBoxWPF.ShowError(exception);
            }
        }
    }
}
