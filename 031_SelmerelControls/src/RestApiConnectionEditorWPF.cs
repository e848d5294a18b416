/*
 * Edits the REST API connection settings of a dataflow item that exposes them through
 * IHasRestApiConnectInfo. RefreshView pushes the item's connect info into the base URL box, the
 * timeout box, the certificate and logging check boxes and the security control. GetApiConnectInfo
 * reads the controls back into that connect info. The base URL is checked on every text change and
 * again by ApplyValidation, and the security group box is resized whenever the security scheme
 * changes.
 */
using System;
using System.Windows.Controls;
using Selmerel.Localization;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.DataTransfer;
using Selmerel.Core.RestApi;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for RestApiConnectionEditorWPF.xaml
    /// </summary>
    public partial class RestApiConnectionEditorWPF : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// Uses as, so it is null when the item does not implement IHasRestApiConnectInfo.
        /// </summary>
        private IHasRestApiConnectInfo _CurrentInstance => Action as IHasRestApiConnectInfo;

        public RestApiConnectionEditorWPF()
        {
            InitializeComponent();
            // This default timeout shows until RefreshView loads the item's own value.
            numericUpDownTimeout.Value = 5000;
            SetAuthControl();
            textBoxBaseUrl.TextChanged += TextBoxBaseUrl_TextChanged;
            // Click is raised by user clicks, not by setting IsChecked in
            // AssignApiConnectInfoToControls, so loading the view does not reach this handler.
            checkBoxEnableLogging.Click += CheckBoxEnableLogging_CheckedChanged;
        }

        protected override void RefreshView()
        {
            // The flag is set before base.RefreshView, so the base class's part of the refresh
            // also runs with it set.
            _ModifiedByRefresh = true;
            base.RefreshView();
            AssignApiConnectInfoToControls(_CurrentInstance.ApiConnectInfo);
            _ModifiedByRefresh = false;
        }

        private void CheckBoxEnableLogging_CheckedChanged(object sender, EventArgs e)
        {
            _CurrentInstance.ApiConnectInfo.EnableLogging = checkBoxEnableLogging.IsChecked == true;
            // Keeps the security control's logging in step with the item's setting.
            apiSecurityControl.SetLogging(checkBoxEnableLogging.IsChecked == true);
        }

        public void TextBoxBaseUrl_TextChanged(object sender, EventArgs e)
        {
            // Empty or whitespace text, or text that is not a well-formed absolute URI, marks the
            // box with an error. A relative path such as api/v1 fails, while a full address with
            // scheme and host clears the error.
            if (string.IsNullOrWhiteSpace(textBoxBaseUrl.Text) ||
                !Uri.IsWellFormedUriString(textBoxBaseUrl.Text, UriKind.Absolute))
            {
                ErrorHandlerWPF.SetError(textBoxBaseUrl, Localizable.Strings.BaseUrlIsNotValidUrl);
            }
            else
            {
                ErrorHandlerWPF.ResetError(textBoxBaseUrl);
            }
        }

        private void SetAuthControl()
        {
            _ModifiedByRefresh = true;
            // The handler is attached before FillCombo, so a scheme change raised while the combo
            // is filled reaches the resize handler.
            apiSecurityControl.OnSecuritySchemeChanged += apiSecurityControl_OnSecuritySchemeChanged;
            apiSecurityControl.FillCombo(apiSecurityControl.GetCustomRestApiSecurities(), null);
            _ModifiedByRefresh = false;
        }


        public RestApiConnectInfo GetApiConnectInfo()
        {
            // Writes the control values into the object returned by the item's ApiConnectInfo and
            // returns that object.
            var apiConnectInfo = _CurrentInstance.ApiConnectInfo;
            apiConnectInfo.BaseUrl = textBoxBaseUrl.Text.Trim();
            apiConnectInfo.AuthenticationInfo = apiSecurityControl.SaveAuthInfo();
            // An empty numeric box keeps the current timeout; the value is truncated to whole
            // milliseconds.
            apiConnectInfo.Timeout = (int)(numericUpDownTimeout.Value ?? apiConnectInfo.Timeout);
            apiConnectInfo.AddClientCertificates = checkBoxClientCertificates.IsChecked == true;
            apiConnectInfo.EnableLogging = checkBoxEnableLogging.IsChecked == true;

            return apiConnectInfo;
        }

        public void AssignApiConnectInfoToControls(RestApiConnectInfo apiConnectInfo)
        {
            textBoxBaseUrl.Text = apiConnectInfo.BaseUrl;
            numericUpDownTimeout.Value = apiConnectInfo.Timeout;
            checkBoxClientCertificates.IsChecked = apiConnectInfo.AddClientCertificates;
            checkBoxEnableLogging.IsChecked = apiConnectInfo.EnableLogging;

            // A missing AuthenticationInfo resets the security control to its default scheme.
            if (apiConnectInfo.AuthenticationInfo != null)
                apiSecurityControl.SetAuthInfo(apiConnectInfo.AuthenticationInfo, true);
            else
                apiSecurityControl.FillCombo(apiSecurityControl.GetCustomRestApiSecurities(), null);
        }

        /// <summary>
        /// Copies only the base URL, the authentication and the timeout into the supplied object;
        /// its certificate and logging flags are left as they are.
        /// </summary>
        public RestApiConnectInfo GetApiConnectInfo(RestApiConnectInfo connectInfo)
        {
            connectInfo.BaseUrl = textBoxBaseUrl.Text.Trim();
            connectInfo.AuthenticationInfo = apiSecurityControl.SaveAuthInfo();
            connectInfo.Timeout = (int)(numericUpDownTimeout.Value ?? connectInfo.Timeout);

            return connectInfo;
        }

        public void ApplyValidation()
        {
            // Validates the active security scheme's fields before the base URL.
            apiSecurityControl.GetApiSecurityObject().ApplyValidation();
            ValidateBaseUrlField();
        }

        private void ValidateBaseUrlField()
        {
            if (string.IsNullOrWhiteSpace(textBoxBaseUrl.Text) ||
                !Uri.IsWellFormedUriString(textBoxBaseUrl.Text, UriKind.Absolute))
            {
                ErrorHandlerWPF.SetError(textBoxBaseUrl, Localizable.Strings.BaseUrlIsNotValidUrl);
            }
            else
            {
                ErrorHandlerWPF.ResetError(textBoxBaseUrl);
            }
        }

        private void apiSecurityControl_OnSecuritySchemeChanged()
        {
            // The group box is 40 units taller than the security object, so a height of 200
            // becomes 240.
            groupBox2.Height = apiSecurityControl.GetApiSecurityObject().Height + 40;
        }
    }
}
