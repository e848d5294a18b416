/*
 * Lets the user enter AWS signature credentials and SageMaker fields, writing each text box
 * straight into OAuthInfo.AwsSignature or OAuthInfo.HFToken as it changes. SetSecurity loads a
 * stored parameter object into the boxes and raises _IsRefreshing, so the TextChanged handlers do
 * not write back during the fill. AddSageMakerControls and HideAuthTypeControls switch the auth
 * type and show or hide the execution-role and HF token panels.
 */
using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.Localization;
using System.Windows.Controls;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Interaction logic for AwsSignatureSecurityControlWPF.xaml
    /// </summary>
    public partial class AwsSignatureSecurityControlWPF
    {
        /// <summary>
        /// True while SetSecurity fills the boxes; each handler returns early, so assigning Text
        /// does not write into OAuthInfo mid-load.
        /// </summary>
        private bool _IsRefreshing;

        /// <summary>
        /// Runs the parameterless constructor first, so the components and handlers exist before a
        /// fresh OAuthTokenParam with this scheme type becomes OAuthInfo.
        /// </summary>
        public AwsSignatureSecurityControlWPF(RestApiSecurity restApiSecurity) : this()
        {
            SchemeType = restApiSecurity.Type;
            OAuthInfo = new OAuthTokenParam{ApiSecuritySchemeType = SchemeType};
        }

        public bool IsSageMaker { get; set; }

        public AwsSignatureSecurityControlWPF()
        {
            InitializeComponent();
            // Handlers are wired after InitializeComponent, because the text boxes exist only from
            // then on.
            IntializeEvents();
        }

        private void IntializeEvents()
        {
            textBoxAccessKey.TextChanged += TextBoxAccessKey_TextChanged;
            textBoxSecretKey.TextChanged += TextBoxSecretKey_TextChanged;
            textBoxRegion.TextChanged += TextBoxRegion_TextChanged;
            textBoxServiceName.TextChanged += TextBoxServiceName_TextChanged;
            textBoxExecutionRole.TextChanged += TextBoxExecutionRole_TextChanged;
            textBoxHFToken.TextChanged += TextBoxHFToken_TextChanged;
        }

        private void TextBoxRegion_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_IsRefreshing)
                return;
            OAuthInfo.AwsSignature.AwsRegion = textBoxRegion.Text;
        }

        private void TextBoxServiceName_TextChanged(object sender, System.EventArgs e)
        {
            if (_IsRefreshing)
                return;
            OAuthInfo.AwsSignature.ServiceName = textBoxServiceName.Text;
        }

        private void TextBoxSecretKey_TextChanged(object sender, System.EventArgs e)
        {
            if (_IsRefreshing)
                return;
            OAuthInfo.AwsSignature.SecretKey.Value = textBoxSecretKey.Text;
        }

        private void TextBoxAccessKey_TextChanged(object sender, System.EventArgs e)
        {
            if (_IsRefreshing)
                return;
            OAuthInfo.AwsSignature.AccessKey.Value = textBoxAccessKey.Text;
        }

        private void TextBoxExecutionRole_TextChanged(object sender, System.EventArgs e)
        {
            if (_IsRefreshing)
                return;
            OAuthInfo.AwsSignature.ExecutionRole.Value = textBoxExecutionRole.Text;
        }

        private void TextBoxHFToken_TextChanged(object sender, System.EventArgs e)
        {
            if (_IsRefreshing)
                return;
            OAuthInfo.HFToken.Value = textBoxHFToken.Text;
        }

        /// <summary>
        /// A null argument leaves OAuthInfo and the boxes unchanged. OAuthInfo is replaced before
        /// the boxes are filled, so later edits go to the loaded object.
        /// </summary>
        public void SetSecurity(OAuthTokenParam data)
        {
            if (data == null)
                return;

            _IsRefreshing = true;
            OAuthInfo = data;

            textBoxAccessKey.Text = data.AwsSignature.AccessKey.Value;
            textBoxSecretKey.Text = data.AwsSignature.SecretKey.Value;
            textBoxRegion.Text = data.AwsSignature.AwsRegion;
            textBoxServiceName.Text = data.AwsSignature.ServiceName;
            textBoxExecutionRole.Text = data.AwsSignature.ExecutionRole.Value;
            textBoxHFToken.Text = data.HFToken.Value;

            _IsRefreshing = false;
        }

        public void AddSageMakerControls()
        {
            // Sets the SageMaker auth type on the current OAuthInfo, so call it after SetSecurity
            // if a loaded object should keep it.
            OAuthInfo.AwsSignature.AuthType = AwsSignatureAuthType.SageMaker;
            panelExecutionRole.Visibility = System.Windows.Visibility.Visible;
            panelHFToken.Visibility = System.Windows.Visibility.Visible;
        }

        public override bool ApplyValidation()
        {
            // Reports the control as valid without checking any field.
            return true;
        }

        internal void HideAuthTypeControls()
        {
            OAuthInfo.AwsSignature.AuthType = AwsSignatureAuthType.Default;
            // Hidden, unlike Collapsed, keeps the panels' layout space in the form.
            panelExecutionRole.Visibility = System.Windows.Visibility.Hidden;
            panelHFToken.Visibility = System.Windows.Visibility.Hidden;
        }
    }
}
