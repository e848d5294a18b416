/*
 * Dialog that collects details for a new client certificate, asks the server to generate it, and
 * adds the result to the list control. Field handlers are attached on Loaded and detached on
 * Unloaded. Generate runs Verify, which writes each field's error into its error provider, then
 * builds a CertificateDetails. It waits synchronously for the server call, then refetches the new
 * certificate by domain for the grid. Typing into a field only clears that field's error; errors
 * are set again only by the next Generate.
 */
using System;
using System.Threading.Tasks;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.ServerManager.Client_Certificates;
using Selmerel.ServerManager.Client_Certificates_Control;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager.Client_Certificates_Control;

public partial class FormGenerateNewClientCertificateWPF : BaseWindowWpf
{
    private readonly ClientCertificateControlWPF _clientCertificateControl;

    public FormGenerateNewClientCertificateWPF(ClientCertificateControlWPF clientCertificateControl)
    {
        // InitializeComponent must run first because it creates the combo boxes that the next call
        // fills.
        InitializeComponent();
        InitializeEnumComboBoxes();

        // Handlers are hooked in OnLoaded, so setting the initial RSA value in the constructor
        // does not trigger the key-size adjustment.
        Loaded += OnLoaded;
        Unloaded += OnUnloaded;

        WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;

        _clientCertificateControl = clientCertificateControl;
    }

    private void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
    {
        textBoxCommName.TextChanged += TextBoxCommName_TextChanged;
        textBoxFileName.TextChanged += TextBoxFileName_TextChanged;
        textBoxPassword.PasswordChanged += TextBoxPassword_TextChanged;
        textBoxConfirmPassword.PasswordChanged += TextBoxConfirmPassword_TextChanged;
        textBoxOrg.TextChanged += TextBoxOrg_TextChanged;
        textBoxDomain.TextChanged += TextBoxDomain_TextChanged;
        buttonGenerate.Click += ButtonGenerate_Click;
        buttonCancel.Click += ButtonCancel_Click;
        enumComboBoxSig.SelectionChanged += EnumComboBoxSig_SelectedIndexChanged;
    }

    private void OnUnloaded(object sender, System.Windows.RoutedEventArgs e)
    {
        textBoxCommName.TextChanged -= TextBoxCommName_TextChanged;
        textBoxFileName.TextChanged -= TextBoxFileName_TextChanged;
        textBoxPassword.PasswordChanged -= TextBoxPassword_TextChanged;
        textBoxConfirmPassword.PasswordChanged -= TextBoxConfirmPassword_TextChanged;
        textBoxOrg.TextChanged -= TextBoxOrg_TextChanged;
        textBoxDomain.TextChanged -= TextBoxDomain_TextChanged;
        buttonGenerate.Click -= ButtonGenerate_Click;
        buttonCancel.Click -= ButtonCancel_Click;
        enumComboBoxSig.SelectionChanged -= EnumComboBoxSig_SelectedIndexChanged;
    }

    private void InitializeEnumComboBoxes()
    {
        // Defaults are RSA with 1024; RSA keeps the 512 entry, so the key list starts complete.
        enumComboBoxSig.EnumType = typeof(EnumEncryptionAlgorithm);
        enumComboBoxSig.CurrentEnumValue = EnumEncryptionAlgorithm.RSA;
        enumComboBoxKey.EnumType = typeof(EnumKeySize);
        enumComboBoxKey.CurrentEnumValue = EnumKeySize._1024;
    }


    private void ButtonCancel_Click(object sender, EventArgs e)
    {
        Close();
    }

    private void ButtonGenerate_Click(object sender, EventArgs e)
    {
        var isValidForm = Verify();

        if (!isValidForm)
        {
            return;
        }

        // KeySize is the selected EnumKeySize cast to int, so the enum's underlying numbers are
        // what the server receives. The password is wrapped in an EncryptedString, and the
        // validity value is cast to int after a null-forgiving access.
        var certificateDetails = new CertificateDetails
        {
            Domain = textBoxDomain.Text,
            CommonName = textBoxCommName.Text,
            Organization = textBoxOrg.Text,
            FileName = textBoxFileName.Text,
            KeySize = (int)(EnumKeySize)enumComboBoxKey.CurrentEnumValue,
            EncryptionAlgorithm = (EnumEncryptionAlgorithm)enumComboBoxSig.CurrentEnumValue,
            Password = new EncryptedString { Value = textBoxPassword.Password },
            ValidtyInYears = (int)numericUpDownValidty.Value!,
        };

        try
        {
            // .Result blocks until the server answers, and an exception from the call arrives
            // wrapped in an AggregateException that the catch below shows.
            var success = Task.Run(() => ServerAsync.GenerateClientCertificate(certificateDetails)).Result;

            // On a false result the window stays open and nothing is shown.
            if (success)
            {
                // The certificate is reloaded from the current server by the domain just entered,
                // so the grid gets the server's stored record.
                var certificate = JaldaLinContext.Client.Servers.Current.GetClientCertificate(textBoxDomain.Text);
                _clientCertificateControl.AddToGrid(certificate);

                InfoBoxWPF.Show(Selmerel.Localization.Localizable.Strings.CertificateGenerated);
                Close();
            }
        }

        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }

    private void EnumComboBoxSig_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Acts only when the selected algorithm has a non-blank description.
        var selectedItem = (EnumEncryptionAlgorithm)enumComboBoxSig.CurrentEnumValue!;

        if (!string.IsNullOrWhiteSpace(selectedItem.GetDescription()))
        {
            SetValuesForComboBoxKeySize(selectedItem);
        }
    }

    private void SetValuesForComboBoxKeySize(EnumEncryptionAlgorithm value)
    {

        // Example: choosing ECDSA removes the 512 entry and selects 1024. Switching back to RSA
        // finds 512 missing and inserts it again at the top, still selecting 1024.
        if (value == EnumEncryptionAlgorithm.Ed25519 || value == EnumEncryptionAlgorithm.ECDSA)
        {
            RemoveKeyFromComboBoxKey();
            return;
        }

        if (!enumComboBoxKey.Items.Contains(EnumKeySize._512.GetDescription()))
        {
            AddKeyToComboBoxKey();
        }
    }

    private void RemoveKeyFromComboBoxKey()
    {
        enumComboBoxKey.CurrentEnumValue = EnumKeySize._1024;
        // Combo items are description strings, so removal and the Contains check above match on
        // GetDescription text, not enum values.
        enumComboBoxKey.Items.Remove(EnumKeySize._512.GetDescription());
    }

    private void AddKeyToComboBoxKey()
    {
        // Index 0 puts 512 back before 1024, keeping ascending order only if 1024 was first.
        enumComboBoxKey.Items.Insert(0, EnumKeySize._512.GetDescription());
        enumComboBoxKey.CurrentEnumValue = EnumKeySize._1024;
    }

    private bool VerifyPasswords(CertificateInfoVerifier certificateVerifier)
    {
        // Inside Verify this early exit cannot fire, because VerifyFields has already required
        // both boxes to be non-empty.
        if (string.IsNullOrEmpty(textBoxPassword.Password) || string.IsNullOrEmpty(textBoxConfirmPassword.Password)) return false;

        var result = certificateVerifier.VerifyPasswordsWpf(textBoxPassword, textBoxConfirmPassword);
        // This overwrites the confirm box's required-field result with either the mismatch message
        // or an empty string.
        ConfirmPasswordErrorProvider.SetToolTipErrorText(result);

        return string.IsNullOrEmpty(result);
    }

    private bool VerifyFields(CertificateInfoVerifier certificateVerifier)
    {

        var domainResult = certificateVerifier.VerifyTextBoxFieldWpf(textBoxDomain);
        DomainErrorProvider.SetToolTipErrorText(domainResult);

        var commonNameResult = certificateVerifier.VerifyTextBoxFieldWpf(textBoxCommName);
        CommonErrorProvider.SetToolTipErrorText(commonNameResult);

        var orgResult = certificateVerifier.VerifyTextBoxFieldWpf(textBoxOrg);
        OrganizationErrorProvider.SetToolTipErrorText(orgResult);

        var fileResult = certificateVerifier.VerifyTextBoxFieldWpf(textBoxFileName);
        FileErrorProvider.SetToolTipErrorText(fileResult);

        var passwordResult = certificateVerifier.VerifyPasswordBoxFieldWpf(textBoxPassword);
        PasswordErrorProvider.SetToolTipErrorText(passwordResult);

        var confirmPasswordResult = certificateVerifier.VerifyPasswordBoxFieldWpf(textBoxConfirmPassword);
        ConfirmPasswordErrorProvider.SetToolTipErrorText(confirmPasswordResult);

        // All six checks run before this test, so every error provider is updated even when an
        // earlier field fails.
        return string.IsNullOrEmpty(domainResult) && string.IsNullOrEmpty(commonNameResult) && string.IsNullOrEmpty(orgResult) &&
            string.IsNullOrEmpty(fileResult) && string.IsNullOrEmpty(passwordResult) && string.IsNullOrEmpty(confirmPasswordResult);
    }

    private bool Verify()
    {
        var certificateVerifier = new CertificateInfoVerifier();

        // && means the match check runs only after every required field passes, so a mismatch
        // message never hides a required-field message.
        return VerifyFields(certificateVerifier) && VerifyPasswords(certificateVerifier);
    }

    private void TextBoxDomain_TextChanged(object sender, EventArgs e)
    {
        // Only non-blank text clears the error; typing spaces leaves the tooltip until the next
        // Verify.
        if (!string.IsNullOrWhiteSpace(textBoxDomain.Text))
        {
            DomainErrorProvider.SetToolTipErrorText(string.Empty);
        }
    }

    private void TextBoxOrg_TextChanged(object sender, EventArgs e)
    {
        if (!string.IsNullOrWhiteSpace(textBoxOrg.Text))
        {
            OrganizationErrorProvider.SetToolTipErrorText(string.Empty);
        }
    }

    private void TextBoxPassword_TextChanged(object sender, EventArgs e)
    {
        if (!string.IsNullOrWhiteSpace(textBoxPassword.Password))
        {
            PasswordErrorProvider.SetToolTipErrorText(string.Empty);
        }
    }

    private void TextBoxConfirmPassword_TextChanged(object sender, EventArgs e)
    {
        if (!string.IsNullOrWhiteSpace(textBoxConfirmPassword.Password))
        {
            ConfirmPasswordErrorProvider.SetToolTipErrorText(string.Empty);
        }
    }

    private void TextBoxFileName_TextChanged(object sender, EventArgs e)
    {
        if (!string.IsNullOrWhiteSpace(textBoxFileName.Text))
        {
            FileErrorProvider.SetToolTipErrorText(string.Empty);
        }
    }

    private void TextBoxCommName_TextChanged(object sender, EventArgs e)
    {
        if (!string.IsNullOrWhiteSpace(textBoxCommName.Text))
        {
            CommonErrorProvider.SetToolTipErrorText(string.Empty);
        }
    }
}
