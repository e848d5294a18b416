/*
 * Lists AS2 partners in a grid by pairing each client certificate with the AS2 certificate whose
 * ClientCertificateId equals its Id. When a partner's row is deleted, the partner is removed on
 * the server. FillPartners builds the list, binds it as a fresh ObservableCollection and then
 * hooks that collection's CollectionChanged event. Deleting rows in the grid removes items from
 * that collection, and the handler then looks the certificates up again on the server and sends a
 * removal for each deleted partner.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.ServerManager.Client_Certificates;
using Selmerel.WindowsControls;


namespace Selmerel.ServerManager
{
    /// <summary>
    /// Interaction logic for partnerCertificateControlWpf.xaml
    /// </summary>
    public partial class PartnerCertificateControlWpf : BaseUserControlWPF
    {
        public PartnerCertificateControlWpf()
        {
            InitializeComponent();
            InitializeGrid();
            FillToolbar();
        }

        /// <summary>
        /// ObservableCollection reports removals one item at a time, so with extended selection
        /// each deleted row arrives as its own event; an exception from the server is shown instead
        /// of escaping this async void handler.
        /// </summary>
        private async void DataGrid_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action != NotifyCollectionChangedAction.Remove) return;
            var removedItems = e.OldItems;
            try
            {
                if (removedItems == null) return;
                foreach (var item in removedItems)
                {
                    if (item is not AS2 as2) continue;
                    await ProcessAs2ItemAsync(as2);
                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Looks up the client certificate by domain on a freshly fetched list, then the AS2
        /// certificate by that certificate's Id. For example, a row for domain partner-a that
        /// matches client Id 7 sends the AS2 certificate with ClientCertificateId 7. If no domain
        /// matches, the DTO carries a null AS2 certificate.
        /// </summary>
        private async Task ProcessAs2ItemAsync(AS2 as2)
        {
            var clientCertificates = await ServerAsync.GetCertificates();
            var cert = clientCertificates.FirstOrDefault(c => c.Domain == as2.ClientCertificate.Domain);
            var as2Certificates = await ServerAsync.GetAS2Certificates();
            var as2Certificate = as2Certificates
                .FirstOrDefault(as2Cert => cert != null && as2Cert.ClientCertificateId == cert.Id);
            // The row's own ClientCertificate is sent, not the one fetched again above.
            var certificateDto = new CertificateDTO()
                { ClientCertificate = as2.ClientCertificate, AS2Certificate = as2Certificate };
            await ServerAsync.RemoveCertificate(certificateDto);
        }

        private void InitializeGrid()
        {
            Grid.CanUserDeleteRows = true;
            Grid.CanUserAddRows = false;
            // The grid stays editable so rows can be deleted; its columns are read-only, so
            // deletion is the only edit this grid permits.
            Grid.IsReadOnly = false;
            Grid.SelectionUnit = DataGridSelectionUnit.FullRow;
            // Extended selection lets several rows be selected and deleted together.
            Grid.SelectionMode = DataGridSelectionMode.Extended;
            AddColumns();
            foreach (var column in Grid.Columns) column.IsReadOnly = true;
        }
        
        private void AddColumns()
        {
            // These bindings walk into the AS2 item's ClientCertificate for the certificate
            // fields, while URL and ID come from the AS2 item itself.
            Grid.Columns.Add(new DataGridTextColumn() { Header = "Partner Name", Binding = new System.Windows.Data.Binding("ClientCertificate.Domain"), Width = new DataGridLength(1, DataGridLengthUnitType.SizeToHeader)});
            Grid.Columns.Add(new DataGridTextColumn() { Header = "Partner URL", Binding = new System.Windows.Data.Binding("URL"), Width = new DataGridLength(1, DataGridLengthUnitType.SizeToHeader)});
            Grid.Columns.Add(new DataGridTextColumn() { Header = "AS2 ID", Binding = new System.Windows.Data.Binding("ID"),Width = new DataGridLength(1, DataGridLengthUnitType.Auto)});
            Grid.Columns.Add(new DataGridTextColumn() { Header = "Issuer", Binding = new System.Windows.Data.Binding("ClientCertificate.Issuer"),Width = new DataGridLength(1, DataGridLengthUnitType.Star)});
            Grid.Columns.Add(new DataGridTextColumn() { Header = "Expiry", Binding = new System.Windows.Data.Binding("ClientCertificate.Expiry"),Width = new DataGridLength(1, DataGridLengthUnitType.Auto)});
            Grid.Columns.Add(new DataGridTextColumn() { Header = "Certificate FilePath", Binding = new System.Windows.Data.Binding("ClientCertificate.CertificateFilePath"),Width = new DataGridLength(1, DataGridLengthUnitType.Star)});
        }
        
        public async Task FillPartners()
        {
            var clientCertificateList = await ServerAsync.GetCertificates();
            var as2CertificateList = await ServerAsync.GetAS2Certificates();
            // With no AS2 certificates the method returns before touching ItemsSource, so the grid
            // keeps whatever it showed.
            if (as2CertificateList.Count == 0)
            {
                return;
            }
            var as2List = new List<AS2>();
            foreach (var clientCertificate in clientCertificateList)
            {
                // Only the first AS2 certificate per client certificate is used, and client
                // certificates without one are left out.
                var as2Certificate = as2CertificateList.FirstOrDefault(certificate =>
                    certificate.ClientCertificateId == clientCertificate.Id);

                if (as2Certificate != null)
                {
                    var as2 = new AS2
                    {
                        ID = as2Certificate.AS2ID,
                        URL = as2Certificate.PartnerURL,
                        ClientCertificate = clientCertificate
                    };
                    as2List.Add(as2);
                }
            }
            Grid.ItemsSource = null;
            Grid.ItemsSource = new ObservableCollection<AS2>(as2List);
            // The subscription is made on this new collection, so each refill subscribes again to
            // the collection the grid now shows.
            SubscribeCollectionChanged();
        }
        private void SubscribeCollectionChanged()
        {
            // Returns without subscribing when the source is not an ObservableCollection of AS2,
            // for example while ItemsSource is null.
            if (Grid?.ItemsSource is not ObservableCollection<AS2> observableCollection) 
                return;

            observableCollection.CollectionChanged += DataGrid_CollectionChanged;
        }


        void FillToolbar()
        {
            var toolbarBuilder = new ClientCertificateToolbarCommandsBuilder();
            toolbarBuilder.Build(SelmerelToolbar1,this );
        }
    }
}
