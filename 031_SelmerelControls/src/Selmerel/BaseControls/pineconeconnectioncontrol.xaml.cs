/*
 * Lets the user edit a vector database's environment text and access token, copying each non-empty
 * entry straight into the VectorDatabaseInfo assigned through VectorDbInfo. Assigning that
 * property loads both values into the boxes under the _Refreshing flag, so the change handlers do
 * not write them back. The test button first requires both fields and then opens a tester dialog
 * on the same info object. TestConnection instead asks the server proxy directly.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System;
using Selmerel.Core;

namespace Selmerel.BaseControls
{
    public partial class PineconeConnectionControl : BaseDataFlowItemEditorControlWPF
    {
        private VectorDatabaseInfo _VectorDbInfo;
        public VectorDatabaseInfo VectorDbInfo
        {
            get => _VectorDbInfo;
            set
            {
                // A null assignment is ignored, so the previous info object and the field contents
                // stay as they were.
                if (value == null)
                    return;
                _VectorDbInfo = value;
                RefreshView();
            }
        }

        private bool _Refreshing;
        private readonly ITransferServerProxy _Server = JaldaLinContext.Client.Servers.Current;

        public PineconeConnectionControl()
        {
            InitializeComponent();
            textBoxUrl.TextChanged += TextBoxUrl_TextChanged;
            textBoxApiKey.PasswordChanged += TextBoxApiKey_TextChanged;
            buttonTestConnection.Click += ButtonTestConnection_Click;
        }

        public bool SetModernUi { set { } }

        private void ButtonTestConnection_Click(object sender, EventArgs e)
        {
            if (!VerifyCredentials())
                return;

            var vectorTester = new DataSourceTesterFormWPF(
                new VectorDbConnectionTesterWPF() { VectorDatabaseInfo = VectorDbInfo, IsEmbedding = false }
            )
            {
                CheckForDatabase = false
            };

            vectorTester.ShowDialog();
        }

        public bool VerifyCredentials()
        {
            // The URL box is checked first, so when both fields are empty only the environment
            // message is shown.
            if (string.IsNullOrEmpty(textBoxUrl.Text))
            {
                InfoBoxWPF.Show(Localizable.Messages.EnviromentKeyIsRequiredAndNotProvided.Text);
                return false;
            }

            if (string.IsNullOrEmpty(textBoxApiKey.Password))
            {
                InfoBoxWPF.Show(Localizable.Messages.APIKeyIsRequiredAndNotProvided.Text);
                return false;
            }

            return true;
        }

        public bool TestConnection()
        {
            return _Server.TestVectorDbConnection(VectorDbInfo);
        }

        private void RefreshView()
        {
            _Refreshing = true;
            // Setting these boxes raises their change events, which the handlers ignore while
            // _Refreshing is true.
            textBoxUrl.Text = VectorDbInfo.Enviroment;
            
            textBoxApiKey.Password = VectorDbInfo.VectorDbAuthentication.AccessToken;
            _Refreshing = false;
        }

        private void TextBoxApiKey_TextChanged(object sender, EventArgs e)
        {
            // Empty input is skipped, so clearing a box keeps the previously stored value.
            if (_Refreshing || string.IsNullOrEmpty(textBoxApiKey.Password))
                return;

            VectorDbInfo.VectorDbAuthentication.AccessToken = textBoxApiKey.Password;
        }

        private void TextBoxUrl_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing || string.IsNullOrEmpty(textBoxUrl.Text))
                return;

            VectorDbInfo.Enviroment = textBoxUrl.Text;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            labelUrl.Content = Localizable.Controls.PineconeConnection_LabelUrl;
            labelApiKey.Content = Localizable.Controls.PineconeConnection_LabelApi;
        }
    }
}
