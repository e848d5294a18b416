/*
 * Runs a dialog that imports a client certificate. The inputs are copied into one
 * ClientCertificate object as the user edits them. On OK that object is checked, the certificate
 * file is read to fill issuer, expiry and friendly name, the result is saved to the server and
 * then added to the grid passed in. The object is created in the Loaded handler and only then are
 * the change handlers attached, so the default combo value set in the constructor never passes
 * through a change handler. The certificate type chosen in the combo decides which file type is
 * accepted and whether the key-file or the password inputs are shown.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Security.Cryptography.X509Certificates;
using System.Windows;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Interaction logic for FormImportClientCertificateWPF.xaml
    /// </summary>
    public partial class FormImportClientCertificateWPF : OKCancelDialogFormWPF
    {
        private ClientCertificate ClientCertificate;
        /// <summary>
        /// Receives the saved certificate through AddToGrid when an import succeeds.
        /// </summary>
        private readonly ClientCertificateControlWPF Grid;

        public FormImportClientCertificateWPF(ClientCertificateControlWPF clientCertificateControl)
        {
            InitializeComponent();
            Width = 600;
            Height = 350;
            // FillCombo runs before any change handler is attached, so choosing cerFile here only
            // sets which inputs are visible.
            FillCombo();
            Loaded += FormImportClientCertificateWPF_Loaded;
            Grid = clientCertificateControl;
        }

        private void FormImportClientCertificateWPF_Loaded(object sender, RoutedEventArgs e)
        {
            // Created here, before AddDelegates, so every handler attached there writes into this
            // instance.
            ClientCertificate = new ClientCertificate();
            ShowCustomButton = Visibility.Collapsed;
            OKButtonText = Localizable.Controls.ImportCertificate;
            AddDelegates();
            DisableFileEdit();
            HandleSupportedFileType();
        }

        private void AddDelegates()
        {
            comboBoxType.SelectionChanged += ComboBoxType_SelectedIndexChanged;
            certificateFilePathControl.FilePathChanged += CertificateFile_FilePathChanged;
            keyFilePathControl.FilePathChanged += KeyFile_FilePathChanged;
            textBoxPassword.KeyDown += TextBoxPassword_TextChanged;
            textBoxDomain.TextChanged += TextBoxDomain_TextChanged;
        }

        private void DisableFileEdit()
        {
            certificateFilePathControl.AllowFileEdit = false;
            keyFilePathControl.AllowFileEdit = false;
        }

        private void TextBoxDomain_TextChanged(object sender, EventArgs e)
        {
            ClientCertificate.Domain = textBoxDomain.Text;
        }


        private void TextBoxPassword_TextChanged(object sender, EventArgs e)
        {
            // Each KeyDown replaces the stored password with a new EncryptedString holding the
            // box's current text.
            ClientCertificate.PfxFilePassword = new EncryptedString() { Value = textBoxPassword.Password.ToString() };
        }

        private void KeyFile_FilePathChanged(object sender, EventArgs e)
        {
            // A cleared picker leaves FilePath null, which stores a null path that Verify treats
            // as empty.
            ClientCertificate.CertificateKeyFilePath = keyFilePathControl?.FilePath?.Path;
        }

        private void CertificateFile_FilePathChanged(object sender, EventArgs e)
        {
            ClientCertificate.CertificateFilePath = certificateFilePathControl.FilePath?.Path;
        }

        private void ComboBoxType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Keeps the certificate's type in step with the combo, since HandleSupportedFileType
            // and Verify read the type from the certificate and not from the combo.
            ClientCertificate.CertificateType = ((ClientCertificateType)comboBoxType.CurrentEnumValue);
            ShowHideControls(ClientCertificate.CertificateType);
            HandleSupportedFileType();
        }

        private void HandleSupportedFileType()
        {
            // Only a certificate (cer) file takes a CRT; every other type is read as a PFX bundle.
            if (ClientCertificate.CertificateType == ClientCertificateType.cerFile)
            {
                certificateFilePathControl.FileTypes = new[] { FileType.CRT };
            }
            else
            {
                certificateFilePathControl.FileTypes = new[] { FileType.Pfx };
            }
        }
        
        private void FillCombo()
        {
            comboBoxType.EnumType = typeof(ClientCertificateType);
            // Items are removed by their description text; dropping FtpImplicit's description
            // leaves that type unselectable in this dialog.
            comboBoxType.Items.Remove(EnumProcessor.GetDescription(ClientCertificateType.FtpImplicit));
            comboBoxType.CurrentEnumValue = ClientCertificateType.cerFile;
            ShowHideControls((ClientCertificateType)comboBoxType.CurrentEnumValue);
        }

        private void ShowHideControls(ClientCertificateType type)
        {
            // A certificate file needs a separate key file; Pfx needs a password instead. Each control pair
            // shows only for its type.
            keyFilePathControl.Visibility = type == ClientCertificateType.cerFile ? Visibility.Visible : Visibility.Collapsed;
            // For a type that is neither cerFile nor PfxFile, both the key-file pair and the
            // password pair stay collapsed.
            textBoxPassword.Visibility = type == ClientCertificateType.PfxFile ? Visibility.Visible : Visibility.Collapsed;
            labelPassword.Visibility = type == ClientCertificateType.PfxFile ? Visibility.Visible : Visibility.Collapsed;
            labelKeyFile.Visibility = type == ClientCertificateType.cerFile ? Visibility.Visible : Visibility.Collapsed;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
        }
        
        /// <summary>
        /// Nothing is read or saved unless Verify passes; a failed check returns here and leaves
        /// the dialog open for correction.
        /// </summary>
        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            if (!Verify())
            {
                return;
            }
            
            Add();
        }

        private void Add()
        {
            try
            {
                // The factory picks a reader for this certificate, and the certificate it returns
                // supplies Issuer, NotAfter as Expiry, and FriendlyName before the save.
                var reader = ClientCertificateReaderFactory.CreateReader(ClientCertificate);
                var x509 = reader.ReadCertificate();
                ClientCertificate.Issuer = x509.Issuer;
                ClientCertificate.Expiry = x509.NotAfter;
                ClientCertificate.FriendlyName = x509.FriendlyName;
                // Task.Run moves the save onto a pool thread and .Result blocks the dialog until
                // it finishes; a failure arrives wrapped in an AggregateException and is caught
                // below.
                var certificate = Task.Run(() => ServerAsync.SaveClientCertificate(ClientCertificate)).Result;
                // A null result from the server skips the grid but still closes the dialog.
                if (certificate != null)
                {
                    Grid.AddToGrid(certificate);
                }

                Close();
            }
            catch (Exception ex)
            {
                DialogResult = false;
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Checks run in the order domain, certificate path, key path, and the first failure shows
        /// its own message and stops; for example, a cerFile import with a domain and certificate
        /// path but no key file fails on the third check.
        /// </summary>
        private bool Verify()
        {
            if (string.IsNullOrWhiteSpace(ClientCertificate.Domain))
            {
                InfoBoxWPF.ShowValidation(Localizable.Strings.DomainCannotBeEmpty);
                return false;
            }

            if (string.IsNullOrWhiteSpace(ClientCertificate.CertificateFilePath))
            {
                InfoBoxWPF.ShowValidation(Localizable.Strings.CrtFileCannotBeEmpty);
                return false;
            }
            // The key file is required only for a certificate file; Pfx carries its key inside the bundle.
            if(string.IsNullOrWhiteSpace(ClientCertificate.CertificateKeyFilePath) && ClientCertificate.CertificateType == ClientCertificateType.cerFile)
            {
                InfoBoxWPF.ShowValidation(Localizable.Strings.KeyFileCannotBeEmpty);
                return false;
            }
            return true;
        }
    }
}
