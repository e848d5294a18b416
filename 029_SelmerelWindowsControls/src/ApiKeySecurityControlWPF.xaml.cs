/*
 * Provides an editor control for an API key security scheme: a key, a secret value, a key location
 * and an optional organization id. Each edit writes into ApiKeyInfo, updates an error icon through
 * ApplyValidtion and raises the base class's AuthListChanged event. SetSecurity loads an existing
 * ApiKey-type parameter into the fields. Setting those fields raises the same handlers, which
 * write the values back.
 */
using Selmerel.Core.RestApi;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using System;
using Selmerel.UserInterface;
using Selmerel.UserInterface.WPF;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Interaction logic for ApiKeySecurityControlWPF.xaml
    /// </summary>
    public partial class ApiKeySecurityControlWPF : ApiSecurityBaseControlWPF
    {
        /// <summary>
        /// The parameterless constructor runs first. After that, ApiKeyInfo is replaced with a
        /// fresh object of the given scheme type.
        /// </summary>
        public ApiKeySecurityControlWPF( Core.RestApi.RestApiSecurity restApiSecurity) : this() 
        {
            SchemeType = restApiSecurity.Type;
            ApiKeyInfo = new OAuthTokenParam() { ApiSecuritySchemeType = SchemeType };
        }

        public ApiKeySecurityControlWPF()
        {
            InitializeComponent();

            textBoxKey.TextChanged += TextBoxKey_TextChanged;
            textBoxValue.PasswordChanged += TextBoxValue_TextChanged;
            textBoxOrganizationId.TextChanged += TextBoxOrganizationId_TextChanged;
            // The combo box is filled before SelectionChanged is subscribed, so its initial
            // selection does not raise a change.
            FillCombo();
            comboBoxApiKeyLocation.SelectionChanged += ComboBoxApiKeyLocation_SelectedIndexChanged;
        }

        public OAuthTokenParam ApiKeyInfo { get; set; }

        private void TextBoxValue_TextChanged(object sender, EventArgs e)
        {
            // The key and value handlers dereference ApiKeyInfo without a null check, so it must
            // be set before these boxes change.
            ApiKeyInfo.Value = textBoxValue.Password;
            ApplyValidtion(textBoxValue.Password, errorProvider1);

            if (!string.IsNullOrEmpty(textBoxValue.Password))
            {
                errorProvider1.Source = IconManager.GetImage(Images.Cancel16);
                ErrorHandlerWPF.ResetError(textBoxValue);
            }

            RaiseAuthListChanged();
        }

        private void TextBoxOrganizationId_TextChanged(object sender, EventArgs e)
        {
            // This handler does not create OrganizationId; the text is stored only when it exists.
            if (ApiKeyInfo?.OrganizationId != null)
            {
                ApiKeyInfo.OrganizationId.Value = textBoxOrganizationId.Text;
            }
            // No image is passed and the result is discarded, so an empty organization id is never
            // flagged.
            ApplyValidtion(textBoxOrganizationId.Text);

            RaiseAuthListChanged();
        }
        public void FillCombo()
        {
            foreach(var item in System.Enum.GetValues(typeof(ApiKeyLocationType)))
            {
                comboBoxApiKeyLocation.Items.Add(item);
            }
            // Index 0 is the first value of ApiKeyLocationType as returned by Enum.GetValues.
            comboBoxApiKeyLocation.SelectedIndex = 0;
        }

        private void ComboBoxApiKeyLocation_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(ApiKeyInfo != null)
            {
                ApiKeyInfo.ApiKeyLocation = (ApiKeyLocationType)comboBoxApiKeyLocation.SelectedItem;
            }

            RaiseAuthListChanged();
        }
        private void TextBoxKey_TextChanged(object sender, EventArgs e)
        {
            ApiKeyInfo.Key = textBoxKey.Text;
            ApplyValidtion(textBoxKey.Text, errorProvider2);

            if (!string.IsNullOrEmpty(textBoxKey.Text))
            {
                errorProvider2.Source = IconManager.GetImage(Images.Cancel16);
            }

            RaiseAuthListChanged();
        }

        public void SetSecurity(OAuthTokenParam apiKeyInfo)
        {
            // A null parameter or any other scheme type leaves the fields and ApiKeyInfo
            // unchanged.
            if (apiKeyInfo != null && apiKeyInfo.ApiSecuritySchemeType == ApiSecuritySchemeType.ApiKey)
            {
                ApiKeyInfo = apiKeyInfo;
                textBoxKey.Text = ApiKeyInfo.Key;
                textBoxValue.Password = apiKeyInfo.ApiKeyValue?.Value;
                // IndexOf gives -1 when the location is not among the items, which clears the
                // selection; a selection change then writes the location back through the handler.
                comboBoxApiKeyLocation.SelectedIndex = comboBoxApiKeyLocation.Items.IndexOf(ApiKeyInfo?.ApiKeyLocation);
                textBoxOrganizationId.Text = apiKeyInfo.OrganizationId?.Value;
            }
        }

        public void AddOrganizationId()
        {
            labelOrganizationId.Visibility = System.Windows.Visibility.Visible;
            textBoxOrganizationId.Visibility = System.Windows.Visibility.Visible;
        }

        public void HideOrganizationId()
        {
            // Hidden keeps the space these controls take up in the layout.
            labelOrganizationId.Visibility = System.Windows.Visibility.Hidden;
            textBoxOrganizationId.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Returns false for null or empty text. For example, "" shows the cancel icon with the
        /// invalid-key tooltip, while "abc" hides the icon and clears its tooltip.
        /// </summary>
        public bool ApplyValidtion(string _textBox, SelmerelDynamicImage image = null)
        {
            bool isSuccess = true;

            if (string.IsNullOrEmpty(_textBox))
            {
                if (image != null)
                {
                    image.Visibility = System.Windows.Visibility.Visible;
                    image.Source = IconManager.GetImage(Images.Cancel16);
                    image.ToolTip = Strings.InvalidApiKey;
                }
                isSuccess = false;
            }
            else
            {
                if (image != null)
                {
                    image.Visibility = System.Windows.Visibility.Hidden;
                    image.Source = null;
                    image.ToolTip = string.Empty;
                }
                isSuccess = true;
            }
            return isSuccess;
        }
    }
}
