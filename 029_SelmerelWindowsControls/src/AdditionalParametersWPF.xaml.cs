/*
 * Provides a modal dialog that edits a clone of an OAuthTokenParam, so the object passed in
 * changes only when OK succeeds. Setting Parameter keeps the original, clones it and fills in a
 * default callback URL if none is set. It then loads the controls while _ModifiedByRefresh is set,
 * which stops the change handlers from writing the loaded values back. After that, each handler
 * copies one edited value into the clone. OK validates the additional parameters and copies each
 * field back to the original; Cancel just closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core.RestApi;
using static Selmerel.Localization.Localizable;
using Selmerel.BaseControls.InfoIconWPF;
using Selmerel.BaseControls;

namespace Selmerel.WindowsControls
{
    public partial class AdditionalParametersWPF : OKCancelDialogFormWPF
    {
        /// <summary>
        /// Working copy that the change handlers edit; it is null until Parameter is set, so
        /// handlers must not run before then.
        /// </summary>
        OAuthTokenParam _CurrentObject;
        /// <summary>
        /// True only while RefreshView is writing to the controls, so the TextChanged events that
        /// raises are ignored.
        /// </summary>
        bool _ModifiedByRefresh;
        /// <summary>
        /// Object supplied through Parameter; it receives the edited values only in
        /// bitmapButtonOK_Click.
        /// </summary>
        OAuthTokenParam _OriginalObject;
        /// <summary>
        /// Raised after the HTTPS checkbox switches the callback URL, so the owner can react to the
        /// new scheme.
        /// </summary>
        public CheckboxHttpsChanged OnCheckBoxHttpsChanged;

        public delegate void CheckboxHttpsChanged();

        public AdditionalParametersWPF()
        {
            InitializeComponent();

            txtResource.TextChanged += TxtResource_TextChanged;
            txtScope.TextChanged += TxtScope_TextChanged;
            txtState.TextChanged += TxtState_TextChanged;
            textBoxResponseType.TextChanged += TextBoxResponseType_TextChanged;
            additionalParametersBox.TextChanged += AdditionalParametersBox_TextChanged;

            checkBoxIncludeSSLCertificate.Click += CheckBoxIncludeSSLCertificate_CheckedChanged;
            checkBoxUseHTTPS.Click += checkBox1_CheckedChanged;
            chckIgnoreCertificateErrors.Click += chckIgnoreCertificateErrors_CheckedChanged;

            // Sets the tooltip text on the callback URL info icon.
            callBackUrlInfoTooltip.SetToolTipText(Strings.CallbackUrlInfoMessage);

            Loaded += AdditionalParametersWPF_Loaded;
        }

        void AdditionalParametersWPF_Loaded(object sender, RoutedEventArgs e)
        {
            // Hides the base dialog's custom button once the window is loaded.
            ShowCustomButton = Visibility.Hidden;
        }

        void CheckBoxIncludeSSLCertificate_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            _CurrentObject.IncludeSSLCertificate = checkBoxIncludeSSLCertificate.IsChecked.Value;
        }

        public OAuthTokenParam Parameter
        {
            get => _CurrentObject;
            set
            {
                _OriginalObject = value;
                // Cloning keeps edits away from the caller's object until OK copies them back.
                _CurrentObject = (OAuthTokenParam)value.Clone();
                // Must run before RefreshView so the label and the HTTPS checkbox show the
                // filled-in default URL.
                SetCallBackUrl();
                RefreshView();
            }
        }

        private void AdditionalParametersBox_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            if (_CurrentObject.OAuth2AdditionalParams == null)
            {
                // Created only on the first edit, so a dialog whose box is never touched keeps a
                // null value, and ValidateAdditionalParams then accepts it.
                _CurrentObject.OAuth2AdditionalParams = new OAuth2AdditionalParams();
            }
            _CurrentObject.OAuth2AdditionalParams.RawText = additionalParametersBox.Text;
            // Clears any earlier validation error as soon as the user edits the text again.
            SetError(additionalParametersBox, string.Empty);
        }

        void TextBoxResponseType_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            _CurrentObject.ResponseType = textBoxResponseType.Text;
        }

        void TxtState_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            _CurrentObject.State = txtState.Text;
        }

        void SetCallBackUrl()
        {
            // An existing URL is kept as it is; only a null or empty one gets the plain-HTTP
            // default.
            if (string.IsNullOrEmpty(_CurrentObject.CallbackUrl))
            {
                _CurrentObject.CallbackUrl = "http://localhost:8050/";
            }
        }

        void RefreshView()
        {
            _ModifiedByRefresh = true;

            txtResource.Text = _CurrentObject.Resource;
            txtScope.Text = _CurrentObject.Scope;
            txtState.Text = _CurrentObject.State;
            textBoxResponseType.Text = _CurrentObject.ResponseType;
            checkBoxIncludeSSLCertificate.IsChecked = _CurrentObject.IncludeSSLCertificate;
            chckIgnoreCertificateErrors.IsChecked = _CurrentObject.IgnoreCertificateErrors;
            checkBoxUseHTTPS.IsChecked = _CurrentObject.CallbackUrl == "https://localhost:8050/";
            additionalParametersBox.Text = _CurrentObject.OAuth2AdditionalParams?.RawText;
            labelCallBackUrl.Content = _CurrentObject.CallbackUrl;

            // Reset last, so user edits made after this point reach _CurrentObject.
            _ModifiedByRefresh = false;
        }

        void TxtScope_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            _CurrentObject.Scope = txtScope.Text;
        }

        void TxtResource_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            _CurrentObject.Resource = txtResource.Text;
        }

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            // An invalid parameter text leaves the dialog open with the error shown, and nothing
            // is copied to the original.
            if (!ValidateAdditionalParams())
                return;

            _OriginalObject.Resource = _CurrentObject.Resource;
            _OriginalObject.Scope = _CurrentObject.Scope;
            _OriginalObject.IncludeSSLCertificate = _CurrentObject.IncludeSSLCertificate;
            _OriginalObject.State = _CurrentObject.State;
            _OriginalObject.IgnoreCertificateErrors = _CurrentObject.IgnoreCertificateErrors;
            _OriginalObject.CallbackUrl = _CurrentObject.CallbackUrl;
            _OriginalObject.ResponseType = _CurrentObject.ResponseType;
            // Assigns the clone's additional-parameters object itself, so the original and the
            // clone share it after OK.
            _OriginalObject.OAuth2AdditionalParams = _CurrentObject.OAuth2AdditionalParams;

            Close();
        }

        private bool ValidateAdditionalParams()
        {
            if (_CurrentObject.OAuth2AdditionalParams == null)
                return true;

            bool result = _CurrentObject.OAuth2AdditionalParams.ValidateParameters();

            if (!result)
            {
                // The control argument is not used; the error always appears on the
                // parametersError icon.
                SetError(additionalParametersBox, Strings.InvalidAdditionalParamsPattern);
            }

            return result;
        }

        private void SetError(Control control, string msg)
        {
            parametersError.SetToolTipErrorText(msg);
        }

        protected override void bitmapButtonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            Title = Selmerel.Localization.Localizable.Controls.FormAdditionalParameter_Text;
            lblResource.Content = Selmerel.Localization.Localizable.Controls.ListenerEditor_label1Resource_Text;
            lblCallbackUrl.Content = Selmerel.Localization.Localizable.Controls.ListenerEditor_label1CallbackUrl_Text;
            lblScope.Content = Selmerel.Localization.Localizable.Controls.HourlyScheduleControl_groupBoxScope_Text + ":";
            lblState.Content = Selmerel.Localization.Localizable.Controls.State_Text + ":";
            lblIgnoreCertificateErrors.Content = Selmerel.Localization.Localizable.Controls.IgnoreCertificateErrors_Text;
            groupBox.Header = Selmerel.Localization.Localizable.Controls.FormAdditionalParameter_GroupText;
            labelGuidingText.Text = Strings.AdditionalParameters;
            label2.Content = Selmerel.Localization.Localizable.Controls.AdditionalParameters;
            label1.Content = Selmerel.Localization.Localizable.Controls.ResponseType;
        }

        void chckIgnoreCertificateErrors_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            _CurrentObject.IgnoreCertificateErrors = chckIgnoreCertificateErrors.IsChecked.Value;
        }

        void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            _CurrentObject.CallbackUrl = checkBoxUseHTTPS.IsChecked.Value ? "https://localhost:8050/" : "http://localhost:8050/";
            // Subscribers are notified before the label is updated, and while the new URL is held
            // only in the clone.
            OnCheckBoxHttpsChanged?.Invoke();
            RefreshCallBackUrlLabel();
        }

        private void RefreshCallBackUrlLabel()
        {
            labelCallBackUrl.Content = _CurrentObject.CallbackUrl;
        }
    }
}
