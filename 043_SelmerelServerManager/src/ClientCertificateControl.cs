/*
 * Shows the server's client certificates in a read-only grid backed by a DataTable. The
 * constructor creates the columns, binds the grid and builds the toolbar before any data is
 * loaded. FillGrid replaces every row with the server's current list. A row delete in the grid is
 * turned into server removals followed by a refill, and any failure is shown through InfoBox.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.ServerManager.Client_Certificates;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public partial class ClientCertificateControl : BaseUserControl
    {
        /// <summary>
        /// Holds the rows the grid shows; the grid is bound to it, so it is changed in place rather
        /// than replaced.
        /// </summary>
        private DataTable Dataset = new DataTable();
        public ClientCertificateControl()
        {
            InitializeComponent();
            // Must run before FillGrid or AddToGrid, because AddToGrid writes cells by column name
            // and those columns exist only after this call.
            IntializeGrid();
            FillToolbar();
        }

        public async Task FillGrid()
        {
            var certs = await ServerAsync.GetCertificates();
            // Clearing happens after the await, so the old rows stay visible while the request
            // runs and remain if it throws.
            Dataset.Clear();
            certs.ForEach(AddToGrid);
        }

        public void AddToGrid(ClientCertificate certificate)
        {
            var dataRow = Dataset.NewRow();
            dataRow["Friendly Name"] = certificate.FriendlyName;
            dataRow["Domain"] = certificate.Domain;
            dataRow["Expiry"] = certificate.Expiry;
            dataRow["Certificate filepath"] = certificate.CertificateFilePath;
            dataRow["Key filepath"] = certificate.CertificateKeyFilePath;
            dataRow["Issuer"] = certificate.Issuer;
            Dataset.Rows.Add(dataRow);
        }

        private void IntializeGrid()
        {
            Grid.RowsRemoveRequestedEvent += Grid_RowsRemoveRequestedEvent;
            Grid.AllowUserToAddRows = false;
            Grid.ReadOnly = true;
            // Columns are added by name only, so each one is string-typed. This order sets the
            // grid's column order, independent of the order AddToGrid fills them.
            Dataset.Columns.Add("Friendly Name");
            Dataset.Columns.Add("Domain");
            Dataset.Columns.Add("Issuer");
            Dataset.Columns.Add("Expiry");
            Dataset.Columns.Add("Certificate filepath");
            Dataset.Columns.Add("Key filepath");
            // Bound grid columns take these names, which ToClientCertificate uses to read a row
            // back.
            Grid.DataSource = Dataset;
        }

        /// <summary>
        /// Being async void, it catches its own exceptions, since nothing awaits it.
        /// </summary>
        private async void Grid_RowsRemoveRequestedEvent(object sender, RowsRemoveRequestedArgs args)
        {
            // All rows are read back from the grid before any await so each index still
            // refers to the row the user picked.
            var certificates = new List<ClientCertificate>();
            foreach (int index in args.RowIndexesToRemove)
            {
                certificates.Add(Grid.Rows[index].ToClientCertificate());
            }
            // Cancelling keeps the rows in the grid; it is refilled from the server once every
            // removal succeeds.
            args.Cancel = true;
            try
            {
                // Removals run one at a time; if one throws, the earlier ones have already taken
                // effect and FillGrid is skipped.
                foreach (var certificate in certificates)
                {
                    await ServerAsync.RemoveCertificate(certificate);
                }
                await FillGrid();
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(ex);
            }
        }

        private void FillToolbar()
        {
            new ClientCertificateToolbarCommandsBuilder().Build(selmerelToolbar1, this);
        }
    }
}
