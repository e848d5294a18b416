/*
 * Collects a trading partner's AS2 ID, domain, URL and certificate file, then reads that
 * certificate and saves it to the server. Each text box and the file path control writes straight
 * into one AS2 object kept for the dialog's lifetime, so that object holds the latest input at all
 * times. Pressing OK validates the fields in a fixed order. If every field passes, it reads the
 * certificate, copies its issuer, expiry and friendly name into the client certificate, and saves
 * it. DialogResult is then set to true, or to false if any exception is thrown.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Selmerel.SchedulerUI
{
    /// <summary>
    /// WPF version is a partial class, which uses a .xaml file for the view
    /// </summary>
    public partial class FormImportPartnersCertificateWPF : OKCancelDialogFormWPF
    {
        /// <summary>
        /// Built in the constructor and filled by the change handlers; Verify and Add read only
        /// this object, never the controls themselves.
        /// </summary>
        private readonly AS2 _as2;

        public FormImportPartnersCertificateWPF()
        {
            // The Partner-type client certificate exists from the start, so the path and domain
            // handlers always have an object to write into.
            _as2 = new AS2
                   {
                       ClientCertificate = CreateClientCertificate()
                   };

            InitializeComponent();
            // Handlers are attached after InitializeComponent because the controls exist only once
            // it has run.
            InitializeEvents();
            DisableFileEdit();
        }

        private void InitializeEvents()
        {
            certificateFilePathControl.FilePathChanged += CertificateFile_FilePathChanged;
            textBoxDomain.TextChanged += TextBoxDomain_TextChanged;
            textBoxAS2ID.TextChanged += TextBoxAS2ID_TextChanged;
            textBoxPartnerURL.TextChanged += TextBoxPartnerURL_TextChanged;
        }

        private void DisableFileEdit()
        {
            certificateFilePathControl.AllowFileEdit = false;
            // With file editing off and the types set to all supported, the path can only come
            // from the control's own picker.
            certificateFilePathControl.FileTypes = [FileType.AllSupported];
        }

        protected override void LocalizeStringsAfterLoading()
        {
            base.LocalizeStringsAfterLoading();

            OKButtonText                = Localizable.Controls.ImportCertificate;
            bitmapButtonOK.Width = 120;
        }

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            // A failed check returns without setting DialogResult, so the dialog stays open for
            // the user to correct the field.
            if (!Verify())
            {
                return;
            }

            Add();
        }

        private ClientCertificate CreateClientCertificate()
        {
            return new ClientCertificate
            {
                CertificateType = ClientCertificateType.Partner,
            };
        }

        private void Add()
        {
            try
            {
                // The reader is chosen from the client certificate, which carries the file path
                // set by the path control.
                X509Certificate2 cert = ClientCertificateReaderFactory.CreateReader(_as2.ClientCertificate).ReadCertificate();

                _as2.ClientCertificate.Issuer       = cert.Issuer;
                _as2.ClientCertificate.Expiry       = cert.NotAfter;
                _as2.ClientCertificate.FriendlyName = cert.FriendlyName;

                // Blocking on .Result holds the UI thread until the save finishes; a failure
                // arrives as an AggregateException and is caught below.
                var task = Task.Run(() => ServerAsync.SavePartnerCertificate(_as2.ClientCertificate, _as2))
                               .Result;

                DialogResult = true;
            }
            catch (Exception ex)
            {
                DialogResult = false;
                InfoBoxWPF.ShowError(ex);
            }
        }

        private void TextBoxAS2ID_TextChanged(object sender, EventArgs e)
        {
            _as2.ID = textBoxAS2ID.Text;
        }

        private void CertificateFile_FilePathChanged(object sender, EventArgs e)
        {
            _as2.ClientCertificate.CertificateFilePath = certificateFilePathControl.FilePath?.Path;
        }

        private void TextBoxDomain_TextChanged(object sender, EventArgs e)
        {
            _as2.ClientCertificate.Domain = textBoxDomain.Text;
        }

        private void TextBoxPartnerURL_TextChanged(object sender, EventArgs e)
        {
            _as2.URL = textBoxPartnerURL.Text;
        }

        private bool Verify()
        {
            // Because && short-circuits, only the first empty field's message is shown, checked in
            // the order ID, domain, URL, certificate file.
            return VerifyField(_as2.ID,                              Localizable.Strings.AS2IDCannotBeEmpty)
                   && VerifyField(_as2.ClientCertificate.Domain,     Localizable.Strings.DomainCannotBeEmpty)
                   && VerifyField(_as2.URL,                          Localizable.Strings.AS2UrlCannotBeEmpty)
                   && VerifyField(_as2.ClientCertificate.CertificateFilePath, Localizable.Strings.CrtFileCannotBeEmpty);
        }

        private bool VerifyField(string fieldValue, string errorMessage)
        {
            // Whitespace-only input counts as empty; for example "   " fails and shows the
            // message.
            if (!string.IsNullOrWhiteSpace(fieldValue)) return true;

            InfoBoxWPF.ShowValidation(errorMessage);

            return false;
        }
    }
}
