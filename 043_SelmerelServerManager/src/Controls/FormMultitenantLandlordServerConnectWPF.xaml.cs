/*
 * Dialog for entering the multitenant landlord server connection. It starts from the saved user
 * option or from a new connection on port 9092. The registration control is told not to require a
 * connection, and the result it publishes decides the dialog result. On success the control's
 * connection is taken back before the window closes.
 */
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager.Controls
{
    public partial class FormMultitenantLandlordServerConnectWPF : BaseWindowWpf
    {
        public ServerConnection ServerConnection
        {
            get => serverRegistrationControl1.ServerConnection;
            set => serverRegistrationControl1.ServerConnection = value;
        }

        public FormMultitenantLandlordServerConnectWPF()
        {
            InitializeComponent();
            labelServer.Content = Localizable.Controls.MultitenantServerRegistrationControl_navigationBarPanel1_Text;
            Icon = IconManager.GetIcon(Localizable.Images.LorlaviaMulti1);

            ServerConnection = UserOptions.Instance.MultitenantLandlordServerConnection 
                               ?? new ServerConnection { Port = 9092 };

            serverRegistrationControl1.MustConnect = false;
            serverRegistrationControl1.ConnectionResultPublished += ServerRegistrationControl_ConnectionResultPublished;
        }

        private void ServerRegistrationControl_ConnectionResultPublished(object sender, ConnectionStatusEventArgs e)
        {
            // Both outcomes close the window, so callers tell them apart by DialogResult.
            if (e.ConnectionSucceeded)
            {
                DialogResult = true;
                ServerConnection = serverRegistrationControl1.ServerConnection;
            }
            else
            {
                DialogResult = false;
            }

            Close();
        }
    }
}
