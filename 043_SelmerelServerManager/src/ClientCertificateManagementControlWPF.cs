/*
 * Loads the client certificate list from the server and fills the child certificate grid with it,
 * replacing the rows it showed before.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using System;
using Selmerel.WindowsControls;
using System.Threading.Tasks;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Interaction logic for ClientCertificateManagementControlWPF.xaml
    /// </summary>
    public partial class ClientCertificateManagementControlWPF : BaseUserControlWPF
    {
        private ClientCertificateList _clientCertificateList;

        public ClientCertificateManagementControlWPF()
        {
            InitializeComponent();
        }

     /// <summary>
     /// The grid is cleared only after the fetch returns, so if GetCertificates throws, the old
     /// rows stay visible; each certificate is then added through AddToGrid, which skips nulls.
     /// </summary>
     public async Task ShowData()
        {
            _clientCertificateList = await ServerAsync.GetCertificates();
            ClearGrid();
            _clientCertificateList.ForEach(AddCertificateToControl);
        }

        private void AddCertificateToControl(ClientCertificate clientCertificate)
        {
            clientCertificateControl.AddToGrid(clientCertificate);
        }
        
        private void ClearGrid()
        {
            clientCertificateControl.ClearGrid();
        }
    }
}
