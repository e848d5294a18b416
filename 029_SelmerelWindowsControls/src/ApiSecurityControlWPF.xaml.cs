/*
 * Hosts a WPF panel where the user picks an API authentication scheme, and swaps in a matching
 * sub-control whose settings can be read back as an OAuthTokenParam. FillCombo loads the schemes;
 * selecting one raises the handlers wired in the constructor, which run SetSecurityControls to
 * build the sub-control, show only the extra combo that scheme needs and place the control in
 * panel2. For OAuth2, a second combo of grant types picks the concrete flow control through
 * SetAuthGrantTypeControl. Every step shares the saved settings in AuthList: the fills use them to
 * preselect items, and each sub-control receives them through SetSecurity. SaveAuthInfo reads the
 * current sub-control back, and SetAuthInfo restores saved settings, optionally with the combo
 * handlers detached so the controls are built directly instead of through the handlers.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Interaction logic for ApiSecurityControlWPF.xaml
    /// </summary>
    public partial class ApiSecurityControlWPF : BaseUserControlWPF, ISavesAuthInfo, ISetsAuthInfo
    {
        /// <summary>
        /// The four handlers are attached only after InitializeComponent, because the combo boxes
        /// are created there; from then on, any change of selection rebuilds the sub-control
        /// through them.
        /// </summary>
        public ApiSecurityControlWPF()
        {
            InitializeComponent();
            comboBox2.SelectionChanged += ComboBox2_SelectedIndexChanged;
            comboBoxGrantType.SelectionChanged += ComboBoxGrantType_SelectedIndexChanged;
            comboBoxAwsSignatureAuthType.SelectionChanged += ComboBoxAwsSignatureAuthType_SelectionChanged;
            comboBoxAdditionalOptions.SelectionChanged += ComboBoxAdditionalOptions_SelectionChanged;
        }

        /// <summary>
        /// Holds the full list passed to FillCombo, including any SelmerelMuleClientId entry that
        /// the combo itself leaves out.
        /// </summary>
        public List<RestApiSecurity> SecuritySchemes { get; set; }

        /// <summary>
        /// Saved settings that preselect combo items and are handed to each new sub-control through
        /// SetSecurity; when null, the fill methods fall back to index 0.
        /// </summary>
        private OAuthTokenParam AuthList { get; set; }

        /// <summary>
        /// Raised at the end of SetSecurityControls and SetAuthGrantTypeControl, after panel2
        /// already holds the new sub-control.
        /// </summary>
        public event SecuritySchemeChanged OnSecuritySchemeChanged;

        public delegate void SecuritySchemeChanged();
        
        /// <summary>
        /// Carries the result of SaveAuthInfo, so every raise also runs the current sub-control's
        /// validation before listeners see the settings.
        /// </summary>
        public event AuthListChanged OnAuthListChanged;

        public delegate void AuthListChanged(OAuthTokenParam authList);

        /// <summary>
        /// Also fires while FillGrantTypeCombo clears or selects items; a cleared combo passes a
        /// null flow, which SetAuthGrantTypeControl ignores. The scheme item is passed along so the
        /// flow control knows its scheme.
        /// </summary>
        private void ComboBoxGrantType_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetAuthGrantTypeControl((OAuthFlowObject) comboBoxGrantType.SelectedItem, (RestApiSecurity) comboBox2.SelectedItem);
        }
        
        /// <summary>
        /// The null check matters because Items.Clear in FillCombo raises SelectionChanged with no
        /// selected item.
        /// </summary>
        private void ComboBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBox2.SelectedItem == null)
                return;

            SetSecurityControls((RestApiSecurity) comboBox2.SelectedItem);
        }
        
        /// <summary>
        /// Replaces the items, stamps each scheme with its display text for DisplayMemberPath, then
        /// selects an index; that selection raises ComboBox2_SelectedIndexChanged, which builds the
        /// sub-control. When saved settings name a scheme type that is not in the combo, nothing is
        /// selected and no sub-control is built.
        /// </summary>
        public void FillCombo(List<RestApiSecurity> securitySchemes, OAuthTokenParam authList)
        {
            SecuritySchemes = securitySchemes;

            comboBox2.Items.Clear();
            comboBox2.Text = string.Empty;
            
            comboBox2.DisplayMemberPath = "ApiSecuritySchemeTypeString";
            comboBox2.SelectedValuePath = "RestApiSecurity";

            foreach (var security in securitySchemes)
            {
                // The description is written onto the scheme object itself, so the combo can show
                // it through DisplayMemberPath; the SelmerelMuleClientId entry gets one too even
                // though it is not added.
                security.ApiSecuritySchemeTypeString = EnumProcessor.GetDescription(security.Type);
                //filtering out SelmerelMuleClientId type of authentication because it is internal to Flow.
                if (security.Type != ApiSecuritySchemeType.SelmerelMuleClientId)
                    comboBox2.Items.Add(security);
            }

            // AuthList is set after the items are added but before any index is chosen, so the
            // SetSecurity calls triggered by the selection below see these settings.
            AuthList = authList;

            if (AuthList != null)
            {
                for (int i = 0; i < comboBox2.Items.Count; i++)
                {
                    RestApiSecurity item = (RestApiSecurity)comboBox2.Items[i];

                    // The first item whose scheme type equals the saved one wins; later items of
                    // the same type are never chosen here.
                    if (item.Type == AuthList.ApiSecuritySchemeType)
                    {
                        // A saved OAuth1 scheme shows an error and returns with no selection, so
                        // no sub-control is built for it.
                        if (item.Type == ApiSecuritySchemeType.OAuth1)
                        {
                            InfoBoxWPF.ShowError(Selmerel.Localization.Localizable.Strings.OAuth1Unsupported);
                            return;
                        }
                        
                        // Setting the index raises SelectionChanged, which runs
                        // SetSecurityControls for this item.
                        comboBox2.SelectedIndex = i;
                        
                        return;
                    }
                }
            }
            else
            {
                // With no saved settings, the first visible item is chosen. For the list from
                // GetCustomRestApiSecurities this is None, because SelmerelMuleClientId sits at
                // position 0 but is never added.
                comboBox2.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Selecting an index here raises the grant type handler, which swaps in the grant-specific
        /// panel. With saved settings that match no flow, the first grant type is selected.
        /// </summary>
        public void FillGrantTypeCombo(List<OAuthFlowObject> oAuthFlowObjects)
        {
            // Clearing raises the grant type handler with no selection; SetAuthGrantTypeControl
            // returns early for the null flow.
            comboBoxGrantType.Items.Clear();
            comboBoxGrantType.Text = string.Empty;

            comboBoxGrantType.DisplayMemberPath = "OAuthFlowObjectTypeString";
            comboBoxGrantType.SelectedValuePath = "OAuthFlowObject";

            foreach (var oAuthFlowObject in oAuthFlowObjects)
            {
                oAuthFlowObject.OAuthFlowObjectTypeString = EnumProcessor.GetDescription(oAuthFlowObject.OAuthFlowObjectType);
                comboBoxGrantType.Items.Add(oAuthFlowObject);
            }

            if (AuthList != null)
            {
                for (int i = 0; i < comboBoxGrantType.Items.Count; i++)
                {
                    // Matching is by flow type only; the saved URLs play no part. Example: saved
                    // client_credentials against the list from GetCustomOAuthFlowObjects selects
                    // index 4.
                    if (((OAuthFlowObject) comboBoxGrantType.Items[i]).OAuthFlowObjectType == AuthList.oAuthFlowObjectType)
                    {
                        comboBoxGrantType.SelectedIndex = i;
                        return;
                    }
                }
                // The count check covers an empty flow list, where no index can be chosen.
                if (comboBoxGrantType.Items.Count > 0)
                    comboBoxGrantType.SelectedIndex = 0;
            }
            else
            {
                // With no saved settings the first flow is selected, which is Implicit for the
                // list from GetCustomOAuthFlowObjects.
                comboBoxGrantType.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Each branch hides the extra combos its scheme does not use and creates a fresh control
        /// seeded with AuthList. The branches are separate ifs, but each tests a different type, so
        /// at most one runs. OAuth2 creates no control here: filling the grant combo raises its
        /// handler, which sets apiSecurityBaseControl, and the shared tail re-adds that control to
        /// panel2. bypassNameMatch forces the OAuth2 control to be rebuilt from the saved flow.
        /// </summary>
        public void SetSecurityControls(RestApiSecurity type, bool bypassNameMatch = false)
        {
            //detach event handler from previous chosen security control
            if (apiSecurityBaseControl != null)
            {
                // Unhooking the old control first stops its later edits from raising this
                // control's OnAuthListChanged once it has been replaced.
                apiSecurityBaseControl.OnAuthListChanged -= ApiSecurityBaseControl_OnAuthListChanged;
            }
            
            //we need to refresh the security control even if the item chosen from combo box is same as the authList.
            if (!bypassNameMatch && AuthList != null)
                bypassNameMatch = string.IsNullOrEmpty(AuthList.Name);

            if (type.Type == ApiSecuritySchemeType.SelmerelMuleClientId)
            {
                HideGrantTypeControl();
                HideAwsSignatureAuthTypeControl();
                HideAdditionalOptionsControl();

                // This branch runs only when a caller passes the scheme in directly, since
                // FillCombo leaves SelmerelMuleClientId out of the combo items that the handlers
                // and SetAuthInfo work from.
                apiSecurityBaseControl = new IntegratedAuthSecurityControlWPF();
            }

            if (type.Type == ApiSecuritySchemeType.NoAuth)
            {
                HideGrantTypeControl();
                HideAwsSignatureAuthTypeControl();
                HideAdditionalOptionsControl();

                apiSecurityBaseControl = new NoAuthSecurityControlWPF();
            }

            if (type.Type == ApiSecuritySchemeType.ApiKey)
            {
                // The additional options combo is shown only for API keys.
                comboBoxAdditionalOptions.Visibility = Visibility.Visible;
                labelAdditionalOptions.Visibility = Visibility.Visible;

                apiSecurityBaseControl = new ApiKeySecurityControlWPF(type);
                ((ApiKeySecurityControlWPF)apiSecurityBaseControl).SetSecurity(AuthList);

                HideGrantTypeControl();
                HideAwsSignatureAuthTypeControl();
                // The API key control must already be in apiSecurityBaseControl, because selecting
                // an option raises ComboBoxAdditionalOptions_SelectionChanged, which casts that
                // field to ApiKeySecurityControlWPF.
                FillAdditionalOptionsCombo();
            }
            
            if (type.Type == ApiSecuritySchemeType.OAuth1)
            {
                HideGrantTypeControl();
                HideAwsSignatureAuthTypeControl();
                HideAdditionalOptionsControl();

                apiSecurityBaseControl = new OAuth1SecurityControlWPF(type);
                ((OAuth1SecurityControlWPF)apiSecurityBaseControl).SetSecurity(AuthList);
            }

            if (type.Type == ApiSecuritySchemeType.OAuth2)
            {
                comboBoxGrantType.Visibility = Visibility.Visible;
                labelGrantType.Visibility = Visibility.Visible;
                HideAdditionalOptionsControl();

                // Filling the grant combo selects a flow; unless the handlers are detached, that
                // selection raises ComboBoxGrantType_SelectedIndexChanged, which builds the flow
                // control and stores it in apiSecurityBaseControl before this method continues.
                FillGrantTypeCombo(type.Flows);

                // On the rebuild path the flow comes from AuthList rather than from the combo
                // item, and this control replaces any the grant combo handler built. With the
                // handlers detached by SetAuthInfo, this is the only place the OAuth2 control is
                // built. It reads AuthList directly, so saved settings must be present.
                if (bypassNameMatch)
                {
                    var restApiAuthFlows = new OAuthFlowObject()
                    {
                        OAuthFlowObjectType = AuthList.oAuthFlowObjectType,
                        AuthorizationUrl = AuthList.AuthUrl,
                        TokenUrl = AuthList.AccesTokenUrl,
                    };
                    // A bare OAuth2 scheme is passed, carrying only its type and none of the combo
                    // item's flows.
                    var restApiSecurity = new RestApiSecurity()
                    {
                        Type = ApiSecuritySchemeType.OAuth2,
                    };
                    
                    SetAuthGrantTypeControl(restApiAuthFlows, restApiSecurity);
                }
            }

            if (type.Type == ApiSecuritySchemeType.BearerToken)
            {
                HideGrantTypeControl();
                HideAwsSignatureAuthTypeControl();
                HideAdditionalOptionsControl();

                type.Type = ApiSecuritySchemeType.BearerToken;

                apiSecurityBaseControl = new BearerTokenSecurityControlWPF(type);
                ((BearerTokenSecurityControlWPF) apiSecurityBaseControl).SetSecurity(AuthList);
            }

            // Http and OpenIdConnect share the basic auth control.
            if (type.Type == ApiSecuritySchemeType.Http || type.Type == ApiSecuritySchemeType.OpenIdConnect)
            {
                HideGrantTypeControl();
                HideAwsSignatureAuthTypeControl();
                HideAdditionalOptionsControl();

                apiSecurityBaseControl = new BasicAuthSecurityControlWPF(type);
                ((BasicAuthSecurityControlWPF) apiSecurityBaseControl).SetSecurity(AuthList);
            }

            // The AWS auth type combo is shown only for this scheme.
            if (type.Type == ApiSecuritySchemeType.AwsSignature)
            {
                comboBoxAwsSignatureAuthType.Visibility = Visibility.Visible;
                labelAwsSignatureAuthType.Visibility = Visibility.Visible;
                type.Type = ApiSecuritySchemeType.AwsSignature;

                apiSecurityBaseControl = new AwsSignatureSecurityControlWPF(type);
                ((AwsSignatureSecurityControlWPF) apiSecurityBaseControl).SetSecurity(AuthList);

                HideGrantTypeControl();
                HideAdditionalOptionsControl();
                // As with API keys, the AWS control is created first, because the auth type
                // selection handler casts apiSecurityBaseControl to
                // AwsSignatureSecurityControlWPF.
                FillAwsSignatureTypeCombo();
            }

            // Whatever apiSecurityBaseControl holds now is shown; if no branch matched the scheme
            // type, that is the control from the previous call.
            panel2.Children.Clear();
            panel2.Children.Add(apiSecurityBaseControl);

            // Removing before adding keeps one subscription, even on the OAuth2 path where
            // SetAuthGrantTypeControl has already subscribed the same control.
            apiSecurityBaseControl.OnAuthListChanged -= ApiSecurityBaseControl_OnAuthListChanged;
            apiSecurityBaseControl.OnAuthListChanged += ApiSecurityBaseControl_OnAuthListChanged;

            // Listeners receive the new settings first and the scheme change notice second.
            OnAuthListChanged?.Invoke(SaveAuthInfo());
            OnSecuritySchemeChanged?.Invoke();
        }

        /// <summary>
        /// Lists every AwsSignatureAuthType value and selects the saved one, or Default when none
        /// is saved. The selection raises the handler that shows or hides the SageMaker inputs.
        /// </summary>
        private void FillAwsSignatureTypeCombo()
        {
            comboBoxAwsSignatureAuthType.Items.Clear();
            comboBoxAwsSignatureAuthType.Text = string.Empty;

            // Enum.GetValues lists the values in the order of their underlying numbers, and that
            // is the order of the combo.
            foreach (var authType in Enum.GetValues(typeof(AwsSignatureAuthType)))
            {
                comboBoxAwsSignatureAuthType.Items.Add((AwsSignatureAuthType)authType);
            }

            for (int i = 0; i < comboBoxAwsSignatureAuthType.Items.Count; i++)
            {
                // Without saved AWS settings the target is Default; every value of the enum is in
                // the list, so a defined saved value is always found.
                if ((AwsSignatureAuthType)comboBoxAwsSignatureAuthType.Items[i] == (AuthList?.AwsSignature?.AuthType ?? AwsSignatureAuthType.Default))
                {
                    comboBoxAwsSignatureAuthType.SelectedIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Lists each AdditionalOption value and picks one by whether the saved OrganizationId has
        /// text; the selection raises the handler that shows or hides the organisation field.
        /// </summary>
        private void FillAdditionalOptionsCombo()
        {
            comboBoxAdditionalOptions.Items.Clear();
            comboBoxAdditionalOptions.Text = string.Empty;

            foreach (var addOpType in Enum.GetValues(typeof(AdditionalOption)))
            {
                comboBoxAdditionalOptions.Items.Add(addOpType);
            }

            // Index 0 is the first value in Enum.GetValues order and index 1 the second; for
            // example, a saved OrganizationId of only spaces picks index 0.
            comboBoxAdditionalOptions.SelectedIndex = string.IsNullOrWhiteSpace(AuthList?.OrganizationId?.Value) ? 0 : 1;
        }

        private void HideGrantTypeControl()
        {
            comboBoxGrantType.Visibility = Visibility.Collapsed;
            labelGrantType.Visibility = Visibility.Collapsed;
        }
        private void HideAwsSignatureAuthTypeControl()
        {
            comboBoxAwsSignatureAuthType.Visibility = Visibility.Collapsed;
            labelAwsSignatureAuthType.Visibility = Visibility.Collapsed;
        }
        private void HideAdditionalOptionsControl()
        {
            comboBoxAdditionalOptions.Visibility = Visibility.Collapsed;
            labelAdditionalOptions.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Builds the sub-control for one OAuth2 flow type, seeds it with AuthList, shows it in
        /// panel2, reports the settings and subscribes to its changes. A flow type outside the five
        /// cases leaves apiSecurityBaseControl as it was, so the previous control is shown again.
        /// </summary>
        public void SetAuthGrantTypeControl(OAuthFlowObject restApiAuthFlows, RestApiSecurity restApiSecurity)
        {
            // A null flow, as raised while the grant combo is cleared, stops here before panel2 is
            // touched.
            if (restApiAuthFlows?.OAuthFlowObjectType == null)
            {
                return;
            }

            switch (restApiAuthFlows.OAuthFlowObjectType)
            {
                case OAuthFlowObjectType.Implicit:
                    apiSecurityBaseControl = new OAuthImplicitSecurityControlWPF(restApiAuthFlows, restApiSecurity);
                    ((OAuthImplicitSecurityControlWPF)apiSecurityBaseControl).SetSecurity(AuthList);
                    break;

                case OAuthFlowObjectType.password:
                    apiSecurityBaseControl = new OAuthPasswordCredentialsSecurityControlWPF(restApiAuthFlows, restApiSecurity);
                    ((OAuthPasswordCredentialsSecurityControlWPF)apiSecurityBaseControl).SetSecurity(AuthList);
                    break;

                case OAuthFlowObjectType.authorization_code:
                    apiSecurityBaseControl = new OAuthAuthorizationCodeSecurityControlWPF(restApiAuthFlows, restApiSecurity);
                    ((OAuthAuthorizationCodeSecurityControlWPF)apiSecurityBaseControl).SetSecurity(AuthList);
                    break;
                
                case OAuthFlowObjectType.client_credentials:
                    apiSecurityBaseControl = new OAuthClientCredentialsSecurityControlWPF(restApiAuthFlows, restApiSecurity);
                    ((OAuthClientCredentialsSecurityControlWPF)apiSecurityBaseControl).SetSecurity(AuthList);
                    break;

                case OAuthFlowObjectType.authorization_code_PKCE:
                    apiSecurityBaseControl = new OAuthAuthorizationCodePKCESecurityControlWPF(restApiAuthFlows, restApiSecurity);
                    ((OAuthAuthorizationCodePKCESecurityControlWPF)apiSecurityBaseControl).SetSecurity(AuthList);
                    break;
            }
            
            panel2.Children.Clear();
            panel2.Children.Add(apiSecurityBaseControl);
            OnAuthListChanged?.Invoke(SaveAuthInfo());
            apiSecurityBaseControl.OnAuthListChanged += ApiSecurityBaseControl_OnAuthListChanged;
            OnSecuritySchemeChanged?.Invoke();
        }

        /// <summary>
        /// Returns the sub-control now shown in panel2, the same object SaveAuthInfo reads.
        /// </summary>
        public ApiSecurityBaseControlWPF GetApiSecurityObject()
        {
            return apiSecurityBaseControl;
        }

        /// <summary>
        /// Each call builds new objects, which matters because FillCombo writes display text onto
        /// them and FillOAuth2Fields may add flows to the OAuth2 entry.
        /// </summary>
        public List<RestApiSecurity> GetCustomRestApiSecurities()
        {
            var result = new List<RestApiSecurity>
            {
                new RestApiSecurity() { Type = ApiSecuritySchemeType.SelmerelMuleClientId, Scheme = "bearer" },
                new RestApiSecurity() { Type = ApiSecuritySchemeType.NoAuth },
                // DEV-27998 NEW AUTHORIZATION PROCESS Add OAuth2 as a new value in the Authorization combobox in the Create New Connector Flow with the following options
                new RestApiSecurity
                {
                    Type = ApiSecuritySchemeType.OAuth2,
                    Flows = GetCustomOAuthFlowObjects()
                },
                new RestApiSecurity {Type = ApiSecuritySchemeType.ApiKey},
                new RestApiSecurity { Type = ApiSecuritySchemeType.Http, Scheme = "basic" },
                new RestApiSecurity { Type = ApiSecuritySchemeType.BearerToken, Scheme = "bearer" },
                new RestApiSecurity { Type = ApiSecuritySchemeType.AwsSignature },
                new RestApiSecurity { Type = ApiSecuritySchemeType.OpenIdConnect }
            };

            return result;
        }

        /// <summary>
        /// The five flows carry empty URLs, and FillGrantTypeCombo fills in their display text.
        /// Their order is the grant combo order, so Implicit at index 0 is the fallback selection.
        /// </summary>
        public List<OAuthFlowObject> GetCustomOAuthFlowObjects()
        {
            var result = new List<OAuthFlowObject>
            {
                new OAuthFlowObject { AuthorizationUrl = string.Empty, RefreshUrl = string.Empty, TokenUrl = string.Empty, OAuthFlowObjectType = OAuthFlowObjectType.Implicit, OAuthFlowObjectTypeString = string.Empty },
                new OAuthFlowObject { AuthorizationUrl = string.Empty, RefreshUrl = string.Empty, TokenUrl = string.Empty, OAuthFlowObjectType = OAuthFlowObjectType.authorization_code, OAuthFlowObjectTypeString = string.Empty },
                new OAuthFlowObject { AuthorizationUrl = string.Empty, RefreshUrl = string.Empty, TokenUrl = string.Empty, OAuthFlowObjectType = OAuthFlowObjectType.authorization_code_PKCE, OAuthFlowObjectTypeString = string.Empty },
                new OAuthFlowObject { AuthorizationUrl = string.Empty, RefreshUrl = string.Empty, TokenUrl = string.Empty, OAuthFlowObjectType = OAuthFlowObjectType.password, OAuthFlowObjectTypeString = string.Empty },
                new OAuthFlowObject {AuthorizationUrl = string.Empty, RefreshUrl = string.Empty, TokenUrl = string.Empty, OAuthFlowObjectType = OAuthFlowObjectType.client_credentials, OAuthFlowObjectTypeString = string.Empty },
            };

            return result;
        }

        /// <summary>
        /// Reads the current sub-control back into an OAuthTokenParam, picking the case by its
        /// runtime type and setting the scheme type to match. Most cases run the control's
        /// validation first and then return the settings object the control exposes instead of the
        /// fresh one. If apiSecurityBaseControl is null or matches no case, the fresh, empty
        /// OAuthTokenParam is returned.
        /// </summary>
        public OAuthTokenParam SaveAuthInfo()
        {
            var oAuthTokenParam = new OAuthTokenParam();
            
            switch (apiSecurityBaseControl)
            {
                // Each case tests the runtime type in a guard, and the first true guard wins, so
                // order counts only where one of these control types derives from another.
                case var _ when apiSecurityBaseControl is OAuthPasswordCredentialsSecurityControlWPF oAuthPasswordCredentialsControl:
                {
                    oAuthPasswordCredentialsControl.ApplyValidation();
                    oAuthTokenParam = oAuthPasswordCredentialsControl.OAuthInfo;
                    oAuthTokenParam.ApiSecuritySchemeType = ApiSecuritySchemeType.OAuth2;
                    oAuthTokenParam.Name = oAuthTokenParam.Name;
                    break;
                }

                case var _ when apiSecurityBaseControl is OAuthImplicitSecurityControlWPF oAuthImplicitControl:
                {
                    oAuthImplicitControl.ApplyValidation();
                    oAuthTokenParam = oAuthImplicitControl.OAuthInfo;
                    oAuthTokenParam.ApiSecuritySchemeType = ApiSecuritySchemeType.OAuth2;
                    oAuthTokenParam.Name = oAuthTokenParam.Name;
                    break;
                }

                case var _ when apiSecurityBaseControl is OAuthAuthorizationCodeSecurityControlWPF oAuthAuthorizationCodeControl:
                {
                    oAuthAuthorizationCodeControl.ApplyValidation();
                    oAuthTokenParam = oAuthAuthorizationCodeControl.OAuthInfo;
                    oAuthTokenParam.ApiSecuritySchemeType = ApiSecuritySchemeType.OAuth2;
                    oAuthTokenParam.Name = oAuthTokenParam.Name;
                    break;
                }

                case var _ when apiSecurityBaseControl is OAuthClientCredentialsSecurityControlWPF oAuthClientCredentialsControl:
                {
                    oAuthClientCredentialsControl.ApplyValidation();
                    oAuthTokenParam = oAuthClientCredentialsControl.OAuthInfo;
                    oAuthTokenParam.ApiSecuritySchemeType = ApiSecuritySchemeType.OAuth2;
                    oAuthTokenParam.Name = oAuthTokenParam.Name;
                    break;
                }

                case var _ when apiSecurityBaseControl is ApiKeySecurityControlWPF apiKeyControl:
                {
                    apiKeyControl.ApplyValidtion(apiKeyControl.ApiKeyInfo.Value, null);
                    oAuthTokenParam = apiKeyControl.ApiKeyInfo;
                    oAuthTokenParam.ApiSecuritySchemeType = ApiSecuritySchemeType.ApiKey;
                    oAuthTokenParam.Name = oAuthTokenParam.Name;
                    //setting the OrganizationId of Api Key security if the additional options 
                    //dropdown has been selected (in case of OpenAI connector)
                    oAuthTokenParam.OrganizationId = (AdditionalOption)comboBoxAdditionalOptions.SelectedItem == AdditionalOption.WithOrganizationKey ? apiKeyControl.ApiKeyInfo.OrganizationId : null;
                    break;
                }

                case var _ when apiSecurityBaseControl is BasicAuthSecurityControlWPF:
                {
                    ((BasicAuthSecurityControlWPF) apiSecurityBaseControl).ApplyValidtion();

                    var basicAuthParams = ((BasicAuthSecurityControlWPF) apiSecurityBaseControl).BasicAuthParams;
                    oAuthTokenParam = basicAuthParams;
                    // The scheme type is not set to a fixed value here, unlike the other cases; it
                    // stays as the basic auth settings hold it, and both Http and OpenIdConnect
                    // build this control.
                    oAuthTokenParam.ApiSecuritySchemeType = basicAuthParams.ApiSecuritySchemeType;
                    oAuthTokenParam.Name = basicAuthParams.Name;
                    break;
                }
                
                case var _ when apiSecurityBaseControl is OAuth1SecurityControlWPF:
                {
                    ((OAuth1SecurityControlWPF) apiSecurityBaseControl).ApplyValidtion();

                    var oAuth1AuthInfo = ((OAuth1SecurityControlWPF) apiSecurityBaseControl).OAuthInfo;
                    oAuthTokenParam = oAuth1AuthInfo;
                    oAuthTokenParam.ApiSecuritySchemeType = ApiSecuritySchemeType.OAuth1;
                    oAuthTokenParam.Name = oAuth1AuthInfo.Name;
                    break;
                }

                case var _ when apiSecurityBaseControl is BearerTokenSecurityControlWPF:
                {
                    var bearerAuthInfo = ((BearerTokenSecurityControlWPF) apiSecurityBaseControl).BearerTokenParams;
                    oAuthTokenParam = bearerAuthInfo;
                    oAuthTokenParam.ApiSecuritySchemeType = ApiSecuritySchemeType.BearerToken;
                    oAuthTokenParam.Name = bearerAuthInfo.Name;
                    break;
                }
                
                // None and the client id scheme carry nothing beyond the scheme type and an empty
                // name.
                case var _ when apiSecurityBaseControl is NoAuthSecurityControlWPF:
                {
                    oAuthTokenParam.ApiSecuritySchemeType = ApiSecuritySchemeType.NoAuth;
                    oAuthTokenParam.Name = string.Empty;
                    break;
                }
                
                case var _ when apiSecurityBaseControl is IntegratedAuthSecurityControlWPF:
                {
                    oAuthTokenParam.ApiSecuritySchemeType = ApiSecuritySchemeType.SelmerelMuleClientId;
                    oAuthTokenParam.Name = string.Empty;
                    break;
                }
                
                // Only the AWS signature settings, the HFToken and the scheme type are copied into
                // the fresh object; its Name keeps the default of a new OAuthTokenParam.
                case var _ when apiSecurityBaseControl is AwsSignatureSecurityControlWPF awsSignatureAuthControl:
                {
                    oAuthTokenParam.AwsSignature = awsSignatureAuthControl.OAuthInfo.AwsSignature;
                    oAuthTokenParam.HFToken = awsSignatureAuthControl.OAuthInfo.HFToken;
                    oAuthTokenParam.ApiSecuritySchemeType = ApiSecuritySchemeType.AwsSignature;
                    break;
                }
            }

            return oAuthTokenParam;
        }

        /// <summary>
        /// Restores saved settings: stores them in AuthList, selects the first combo item with the
        /// same scheme type and rebuilds the sub-control. Without bypassNameMatch, a change of
        /// index also raises ComboBox2_SelectedIndexChanged, so SetSecurityControls runs once from
        /// the handler and once more here. With bypassNameMatch, all four handlers are detached
        /// around the rebuild, so the extra combos fill without raising them. A scheme type absent
        /// from the combo changes only AuthList.
        /// </summary>
        public void SetAuthInfo(OAuthTokenParam oAuthTokenParam, bool bypassNameMatch = false)
        {
            AuthList = oAuthTokenParam;

            RestApiSecurity selectedItem = null;

            foreach (RestApiSecurity item in comboBox2.Items)
            {
                // oAuthTokenParam must not be null, because its scheme type is read here.
                if (item.Type == oAuthTokenParam.ApiSecuritySchemeType)
                {
                    selectedItem = item;
                    break;
                }
            }

            int selectedItemIndex = selectedItem != null ? comboBox2.Items.IndexOf(selectedItem) : -1;

            if (selectedItemIndex > -1)
            {
                //if the combobox selection change event is passed with a name change bypassing condition, we filter out controls based on OAuthFlow object type.
                // this is to make sure our authentication controls are consistent with the selected security scheme (Authorization Code, Authorization Code PKCE, Implicit Flow, etc.) when user selects connection from library.
                if (bypassNameMatch)
                {
                    // This runs before the rebuild, so the OAuth2 entry's Flows, which
                    // FillGrantTypeCombo lists, already hold the saved flow with its saved URLs.
                    FillOAuth2Fields(selectedItem, oAuthTokenParam);

                    //detaching handlers so they are not hit and we don't repetitively make changes
                    comboBox2.SelectionChanged -= ComboBox2_SelectedIndexChanged;
                    comboBoxGrantType.SelectionChanged -= ComboBoxGrantType_SelectedIndexChanged;
                    comboBoxAwsSignatureAuthType.SelectionChanged -= ComboBoxAwsSignatureAuthType_SelectionChanged;
                    comboBoxAdditionalOptions.SelectionChanged -= ComboBoxAdditionalOptions_SelectionChanged;
                }

                comboBox2.SelectedIndex = selectedItemIndex;

                SetSecurityControls(selectedItem, bypassNameMatch);

                // Handlers are reattached only when they were detached above, so each ends up
                // attached once.
                if (bypassNameMatch)
                {
                    comboBox2.SelectionChanged += ComboBox2_SelectedIndexChanged;
                    comboBoxGrantType.SelectionChanged += ComboBoxGrantType_SelectedIndexChanged;
                    comboBoxAdditionalOptions.SelectionChanged += ComboBoxAdditionalOptions_SelectionChanged;
                    comboBoxAwsSignatureAuthType.SelectionChanged += ComboBoxAwsSignatureAuthType_SelectionChanged;
                }
            }
        }

        /// <summary>
        /// The selected enum value is turned into text and parsed back; an empty selection, as
        /// while the combo is cleared, returns before parsing.
        /// </summary>
        private void ComboBoxAwsSignatureAuthType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(comboBoxAwsSignatureAuthType.SelectedItem?.ToString()))
                return;

            var selectedAuthType = (AwsSignatureAuthType)Enum.Parse(typeof(AwsSignatureAuthType), comboBoxAwsSignatureAuthType.SelectedItem?.ToString() ?? string.Empty);
            SetAwsAuthTypeControl(selectedAuthType);
        }

        private void ComboBoxAdditionalOptions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(comboBoxAdditionalOptions.SelectedItem?.ToString()))
                return;
            var additionalOption = (AdditionalOption)Enum.Parse(typeof(AdditionalOption), comboBoxAdditionalOptions.SelectedItem?.ToString() ?? string.Empty);
            SetAdditionalOptionsControl(additionalOption);
        }

        /// <summary>
        /// Requires apiSecurityBaseControl to be the AWS signature control, which
        /// SetSecurityControls creates before filling this combo. Default hides the extra inputs
        /// and SageMaker adds them; any other value throws CPException with a localized message.
        /// </summary>
        private void SetAwsAuthTypeControl(AwsSignatureAuthType selectedAuthType)
        {
            switch (selectedAuthType)
            {
                case AwsSignatureAuthType.Default:
                {
                    ((AwsSignatureSecurityControlWPF) apiSecurityBaseControl).HideAuthTypeControls();
                    break;
                }
                case AwsSignatureAuthType.SageMaker:
                {
                    ((AwsSignatureSecurityControlWPF) apiSecurityBaseControl).AddSageMakerControls();
                    break;
                }
                default:
                    throw new CPException(Selmerel.Localization.Localizable.Messages.AwsAuthTypeNotSupported.Text);
            }
        }

        /// <summary>
        /// Follows the same pattern for API keys: the control must be ApiKeySecurityControlWPF,
        /// None hides the organisation field, WithOrganizationKey adds it, and any other value
        /// throws CPException.
        /// </summary>
        private void SetAdditionalOptionsControl(AdditionalOption selectedAdditionalOption)
        {
            switch (selectedAdditionalOption)
            {
                case AdditionalOption.None:
                {
                    ((ApiKeySecurityControlWPF) apiSecurityBaseControl).HideOrganizationId();
                    break;
                }
                case AdditionalOption.WithOrganizationKey:
                {
                    ((ApiKeySecurityControlWPF) apiSecurityBaseControl).AddOrganizationId();
                    break;
                }
                default:
                    throw new CPException(Selmerel.Localization.Localizable.Messages.AdditionalOptionNotSupported.Text);
            }
        }

        /// <summary>
        /// Makes sure an OAuth2 scheme's Flows list holds the saved flow type with the saved URLs.
        /// An existing flow of that type is updated in place; otherwise a new one is appended, so
        /// the grant combo will list it. Other scheme types come back untouched. Example: saved
        /// password settings with AuthUrl A and AccesTokenUrl T, on the list from
        /// GetCustomOAuthFlowObjects, set the entry at index 3 to A and T.
        /// </summary>
        private RestApiSecurity FillOAuth2Fields(RestApiSecurity apiSecurity, OAuthTokenParam tokenParam)
        {
            if (apiSecurity.Type != ApiSecuritySchemeType.OAuth2)
                return apiSecurity;

            var newObject = false;
            // When several flows share the saved type, only the first is updated.
            var oAuthObject = apiSecurity.Flows.Where(x => x.OAuthFlowObjectType == tokenParam.oAuthFlowObjectType).FirstOrDefault();

            //if this security scheme does not exist in the available list
            if (oAuthObject == null)
            {
                newObject = true;
                oAuthObject = new OAuthFlowObject()
                {
                    OAuthFlowObjectType = tokenParam.oAuthFlowObjectType
                };
            }

            oAuthObject.AuthorizationUrl = tokenParam.AuthUrl;
            oAuthObject.TokenUrl = tokenParam.AccesTokenUrl;

            if (newObject)
            {
                apiSecurity.Flows.Add(oAuthObject);
            }


            return apiSecurity;
        }

        /// <summary>
        /// Each change inside the sub-control is passed on as a fresh SaveAuthInfo result, which
        /// also reruns validation.
        /// </summary>
        private void ApiSecurityBaseControl_OnAuthListChanged()
        {
            OnAuthListChanged?.Invoke(SaveAuthInfo());
        }

        /// <summary>
        /// Writes the flag onto JaldaLinContext.Client; this control keeps no copy of it.
        /// </summary>
        public void SetLogging(bool checkBoxEnableLogging)
        {
            JaldaLinContext.Client.EnableTokenRequestLogging = checkBoxEnableLogging;
        }
    }
}
