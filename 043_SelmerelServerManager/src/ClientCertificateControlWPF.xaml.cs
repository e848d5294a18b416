/*
 * Shows client certificates in a grid whose item source is the default view of a private
 * DataTable, and copies the selected row into CurrentClientCertificate and the detail control.
 * Rows come in through AddToGrid. On selection or deletion they are rebuilt into certificate
 * objects by reading the same named columns. Deleting a row in the grid fires the table's
 * RowDeleting event, which asks the server to remove that certificate. The constructor creates the
 * columns before any rows can be added, then builds the toolbars and hooks selection.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using Selmerel.ServerManager.Client_Certificates;
using Selmerel.BaseControls;
using Selmerel.WindowsControls;
using Selmerel.Core;
using Selmerel.UserInterface.WPFWrappers.BarControls;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Interaction logic for ClientCertificateControlWPF.xaml
    /// </summary>
    public partial class ClientCertificateControlWPF : BaseUserControlWPF
    {
        /// <summary>
        /// Holds the certificate rebuilt from the selected row; ResetUiDetails sets it to null once
        /// no row remains selected.
        /// </summary>
        public ClientCertificate CurrentClientCertificate;

        /// <summary>
        /// Every column is created with the default string type, so values such as Expiry are kept
        /// as text here and parsed back when a row is selected.
        /// </summary>
        private DataTable Dataset = new DataTable();
        
        public ClientCertificateControlWPF()
        {
            InitializeComponent();
            IntializeGrid();
            FillToolbar();
            InitializeSelection();
        }

        /// <summary>
        /// DataTable.Clear raises the table-clearing events rather than RowDeleting, so emptying
        /// the grid does not send removals to the server.
        /// </summary>
        public void ClearGrid()
        {
            Dataset.Clear();
        }

        /// <summary>
        /// Null certificates are skipped, so a list that contains nulls still fills the grid with
        /// the rest.
        /// </summary>
        public void AddToGrid(ClientCertificate certificate)
        {
            if (certificate == null)
            {
                return;
            }

            Dataset.Rows.Add(MakeRowForGrid(certificate));
        }

        private DataRow MakeRowForGrid(ClientCertificate certificate)
        {
            if (certificate == null)
            {
                return null;
            }
            
            // NewRow takes its columns from Dataset, so every key below must match a name from
            // GetColumnNames exactly; an unknown name makes the indexer throw.
            var row = Dataset.NewRow();
            row["Friendly Name"] = certificate?.FriendlyName;
            row["Domain"] = certificate?.Domain;
            row["Expiry"] = certificate?.Expiry;
            row["Certificate FilePath"] = certificate?.CertificateFilePath;
            row["Key filepath"] = certificate?.CertificateKeyFilePath;
            row["Issuer"] = certificate?.Issuer;
            return row;
        }
        
        void IntializeGrid()
        {
            ConfigureGrid();
        }

        private void ConfigureGrid()
        {
            dataGrid.CanUserAddRows = false;
            dataGrid.DisplayDeleteCommand = true;
            dataGrid.CanUserDeleteRows = true;
            AddColumns();
            dataGrid.ItemsSource = Dataset.DefaultView;
            // RowDeleting fires before the row is marked deleted, so the handler can still read
            // the row's values.
            Dataset.RowDeleting += Dataset_RowDeleted;
            dataGrid.PreviewMouseRightButtonDown += DataGrid_PreviewMouseRightButtonDown;
        }
        
        /// <summary>
        /// Selecting the row under the pointer on right-click also raises SelectionChanged, which
        /// updates CurrentClientCertificate and the detail control.
        /// </summary>
        private void DataGrid_PreviewMouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var dataGrid = sender as DataGrid;
            if (dataGrid == null)
            {
                return;
            }

            var hitTestResult = System.Windows.Media.VisualTreeHelper.HitTest(dataGrid, e.GetPosition(dataGrid));
            if (hitTestResult == null)
            {
                return;
            }

            var dataGridRow = Selmerel.BaseControls.UIHelper.UIHelper.FindVisualParent<DataGridRow>(hitTestResult.VisualHit);
            if (dataGridRow == null)
            {
                return;
            }

            dataGrid.SelectedItem = dataGridRow.Item;
            dataGrid.Focus();
        }

        /// <summary>
        /// Runs while the row still holds its values; because the method is async void, the try
        /// block is what keeps a failing server call from escaping as an unhandled exception.
        /// </summary>
        private async void Dataset_RowDeleted(object sender, DataRowChangeEventArgs e)
        {
            try
            {
            if (e.Action == DataRowAction.Delete)
            {
                var certificate = e.Row.ToClientCertificate();
                var certDto = new CertificateDTO() { ClientCertificate = certificate, AS2Certificate = null };
                await ServerAsync.RemoveCertificate(certDto);
                ResetUiDetails();
            }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Keeps the current details while a row is still selected and clears them only when the
        /// selection is empty.
        /// </summary>
        private void ResetUiDetails()
        {
            if (dataGrid.SelectedItem != null)
            {
                return;
            }

            CurrentClientCertificate = null;
            specificClientCertificateControl1.CurrentInstance = null;
        }

        private void AddColumns()
        {
            GetColumnNames().ForEach(c =>
            {
                Dataset.Columns.Add(new DataColumn(c) { ReadOnly = true });
            });
        }

        private string[] GetColumnNames()
        {
            return new string[] { "Friendly Name","Domain", "Issuer", "Expiry", "Certificate FilePath", "Key filepath"};
        }

        private void InitializeSelection()
        {
            dataGrid.SelectionChanged += Grid_SelectionChanged;
        }
        
        /// <summary>
        /// A null selection returns early and leaves the previous certificate in place; clearing is
        /// left to ResetUiDetails.
        /// </summary>
        private void Grid_SelectionChanged(object sender, EventArgs e)
        {
            if (dataGrid.SelectedItem == null)
            {
                return;
            }
            
            var currentRow = dataGrid.SelectedItem as DataRowView;
            var certificate = MakeClientCertificate(currentRow);
            CurrentClientCertificate = certificate;
            specificClientCertificateControl1.CurrentInstance = certificate;
        }

        /// <summary>
        /// Expiry is parsed back by Convert.ToDateTime from the text that the string column holds.
        /// </summary>
        private ClientCertificate MakeClientCertificate(DataRowView currentRow)
        {
            return new ClientCertificate
            {
                Domain =  currentRow["Domain"].ToString(),
                Issuer = currentRow["Issuer"].ToString(),
                Expiry = Convert.ToDateTime(currentRow["Expiry"].ToString()),
                CertificateFilePath =  currentRow["Certificate FilePath"].ToString()
            };
        }

        /// <summary>
        /// One builder fills both the top and the middle toolbar, and each is given this control.
        /// </summary>
        void FillToolbar()
        {
            var toolbarBuilder = new ClientCertificateToolbarCommandsBuilder();
            toolbarBuilder.BuildTopToolbar(selmerelToolbar1, this);
            toolbarBuilder.BuildMidToolbar(selmerelToolbar2,this);
        }
    }
}
