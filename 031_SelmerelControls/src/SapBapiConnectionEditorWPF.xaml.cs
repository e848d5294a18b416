using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// SAP BAPI connection fields of an item that has a DbInfo. The page reads them back through
    /// GetBapiConnectInfo.
    /// </summary>
    public partial class SapBapiConnectionEditorWPF : BaseDataFlowItemEditorControlWPF
    {
        public SapBapiConnectionEditorWPF()
        {
            InitializeComponent();
        }

        private DatabaseInfo ItemDbInfo => (Action as IHasDbInfo)?.DbInfo;

        protected override void RefreshView()
        {
            base.RefreshView();
            var dbInfo = ItemDbInfo;
            if (dbInfo == null)
                return;

            textBoxServer.Text = dbInfo.Server;
            textBoxDestinationName.Text = dbInfo.DestinationName;
            textBoxUser.Text = dbInfo.User;
            passwordBox.Password = dbInfo.Password;
            textBoxSystemNumber.Text = dbInfo.SystemNumber;
            textBoxClient.Text = dbInfo.Client;
        }

        /// <summary>
        /// A copy of the item's connection info with the entered fields; the item itself is left
        /// unchanged.
        /// </summary>
        public DatabaseInfo GetBapiConnectInfo()
        {
            var dbInfo = ItemDbInfo == null ? new DatabaseInfo() : new DatabaseInfo(ItemDbInfo);
            dbInfo.Server = textBoxServer.Text;
            dbInfo.DestinationName = textBoxDestinationName.Text;
            dbInfo.User = textBoxUser.Text;
            dbInfo.Password = passwordBox.Password;
            dbInfo.SystemNumber = textBoxSystemNumber.Text;
            dbInfo.Client = textBoxClient.Text;
            return dbInfo;
        }
    }
}
