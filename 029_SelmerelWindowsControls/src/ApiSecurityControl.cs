/*
 * Hosts a security-scheme picker: one combo lists schemes, a second lists OAuth2 grant types, and
 * the right panel of a split container shows the editor control built for the current choice.
 * FillCombo loads the schemes and preselects the one matching saved settings (AuthList), and
 * selection changes rebuild the editor through SetSecurityControls or SetAuthGrantTypeControl.
 * After each editor swap, and each time the editor raises its own change event, SaveAuthInfo reads
 * the editor's values into an OAuthTokenParam, which is passed out through OnAuthListChanged.
 * SetAuthInfo lets a caller push saved settings back in and reselect the matching scheme.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.RestApi;

namespace Selmerel.WindowsControls
{
    public class ApiSecurityControl :UserControl
    {
        private const string Security = "AuthSecurity";
        public delegate void SecuritySchemeChanged();
        public event SecuritySchemeChanged OnSecuritySchemeChanged;
        public delegate void AuthListChanged(OAuthTokenParam authList);
        /// <summary>
        /// Listeners receive the settings read from the current editor by SaveAuthInfo, not the
        /// saved AuthList.
        /// </summary>
        public event AuthListChanged OnAuthListChanged;

        private IContainer components;
        private SplitContainer splitContainer1;
        private Label labelSecurityTpe;
        public ComboBox comboBox2;
        /// <summary>
        /// The editor currently shown in Panel2; it is replaced on every scheme or grant-type
        /// change and is what SaveAuthInfo reads.
        /// </summary>
        private ApiSecurityBaseControl _restApiSecurityControl;
        private Label labelGrantType;
        public ComboBox comboBoxGrantType;

        public ApiSecurityControl()
        {
            InitializeComponent();
            // From here on, every SelectedIndex change, including the programmatic ones in
            // FillCombo, FillGrantTypeCombo and SetAuthInfo, rebuilds the editor.
            comboBox2.SelectedIndexChanged += ComboBox2_SelectedIndexChanged;
            comboBoxGrantType.SelectedIndexChanged += ComboBoxGrantType_SelectedIndexChanged;
        }

        /// <summary>
        /// Saved settings used to preselect both combos and to seed each new editor through
        /// SetSecurity; set by FillCombo and SetAuthInfo and may be null.
        /// </summary>
        private OAuthTokenParam AuthList { get; set; }

        public List<RestApiSecurity> SecuritySchemes { get; set; }

        #region Public Methods
        /// <summary>
        /// The currently selected scheme is passed along so that the grant-type editor knows which
        /// scheme it belongs to.
        /// </summary>
        private void ComboBoxGrantType_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetAuthGrantTypeControl(comboBoxGrantType.SelectedItem as OAuthFlowObject, comboBox2.SelectedItem as RestApiSecurity);
        }
        private void ComboBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetSecurityControls(comboBox2.SelectedItem as RestApiSecurity);
        }
        /// <summary>
        /// Replaces the scheme list, then selects an entry, which fires
        /// ComboBox2_SelectedIndexChanged and builds the first editor.
        /// </summary>
        public void FillCombo(List<RestApiSecurity> securitySchemes, OAuthTokenParam authList)
        {
            SecuritySchemes = securitySchemes;

            comboBox2.Items.Clear();
            comboBox2.ResetText();
            comboBox2.DisplayMember = nameof(RestApiSecurity.ApiSecuritySchemeTypeString);
            comboBox2.ValueMember = "RestApiSecurity";
            
            foreach (RestApiSecurity securityDefinition in securitySchemes)
            {
                // The display text comes from the enum's Description attribute and must be set
                // before adding, because DisplayMember reads it; IntegratedAuth entries get text
                // but are not listed.
                securityDefinition.ApiSecuritySchemeTypeString = EnumProcessor.GetDescriptionAttribute(securityDefinition.Type);
                if (securityDefinition.Type != ApiSecuritySchemeType.IntegratedAuth)
                {
                    comboBox2.Items.Add(securityDefinition);
                }
            }

            AuthList = authList;
            // After Clear the selection is -1, so choosing an index always raises the change
            // event; if no listed scheme matches the saved type, nothing is selected and no editor
            // is built.
            if (AuthList != null)
            {
                for (int i = 0; i < comboBox2.Items.Count; i++)
                {
                    RestApiSecurity restApiSecurity = (RestApiSecurity)comboBox2.Items[i];
                    if (restApiSecurity.Type == AuthList.ApiSecuritySchemeType)
                    {
                        // A saved OAuth1 scheme shows an error and leaves the combo unselected
                        // instead of opening its editor.
                        if (restApiSecurity.Type == ApiSecuritySchemeType.OAuth1)
                        {
                            InfoBox.ShowError("OAuth 1 is not supported.");
                            return;
                        }
                        else
                        {
                        comboBox2.SelectedIndex = i;
                        return;
                        }
                    }
                }
            }
            else
            {
                // Without saved settings the first scheme is chosen, which requires at least one
                // listed non-IntegratedAuth scheme or the index assignment throws.
                comboBox2.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Called by SetSecurityControls for OAuth2; each selection made here fires
        /// ComboBoxGrantType_SelectedIndexChanged, which builds the matching grant-type editor.
        /// </summary>
        public void FillGrantTypeCombo(List<OAuthFlowObject> oAuthFlowObjects)
        {
            comboBoxGrantType.Items.Clear();
            comboBoxGrantType.ResetText();
            comboBoxGrantType.DisplayMember = nameof(OAuthFlowObject.OAuthFlowObjectTypeString);
            comboBoxGrantType.ValueMember = "OAuthFlowObject";
            
            foreach (OAuthFlowObject oAuthFlowObject in oAuthFlowObjects)
            {
                oAuthFlowObject.OAuthFlowObjectTypeString = EnumProcessor.GetDescriptionAttribute(oAuthFlowObject.OAuthFlowObjectType);
                    comboBoxGrantType.Items.Add(oAuthFlowObject);
            }

            // Relies on AuthList having been set by FillCombo or SetAuthInfo. A saved grant type
            // missing from the list falls back to the first grant type.
            if (AuthList != null)
            {
                for (int i = 0; i < comboBoxGrantType.Items.Count; i++)
                {
                    var z = (OAuthFlowObject) comboBoxGrantType.Items[i];
                    // Matching is by flow type only, so a saved client_credentials setting picks
                    // the client_credentials entry whatever its URLs.
                    if (z.OAuthFlowObjectType == AuthList.oAuthFlowObjectType)
                    {
                        comboBoxGrantType.SelectedIndex = i;
                        return;
                    }
                }
                if (comboBoxGrantType.Items.Count > 0)
                    comboBoxGrantType.SelectedIndex = 0;
            }
            else
            {
            // With no saved settings the first grant type is chosen, so an empty flow list throws
            // here.
            comboBoxGrantType.SelectedIndex = 0;
        }
        }

        /// <summary>
        /// Builds the editor for a scheme, shows it in Panel2, subscribes to it and notifies
        /// listeners; type must not be null.
        /// </summary>
        public void SetSecurityControls(RestApiSecurity type, bool bypassNameMatch = false)
        {
            // Detaching from the outgoing editor stops it from raising changes into this control
            // after it is removed.
            if (_restApiSecurityControl != null)
                _restApiSecurityControl.OnAuthListChanged -= ApiSecurityBaseControl_OnAuthListChanged;
            //if false, it means we are alterting the selection, therefore the names wont match.
            if (!bypassNameMatch && AuthList != null)
                bypassNameMatch = string.IsNullOrEmpty(AuthList.Name);

            // Only OAuth2 shows the grant-type row; every other case hides it and builds its
            // editor directly.
            switch (type.Type)
            {
                case ApiSecuritySchemeType.IntegratedAuth:
                    comboBoxGrantType.Visible = false;
                    labelGrantType.Visible = false;
                    _restApiSecurityControl = new IntegratedAuthSecurityControl();
                    break;
                case ApiSecuritySchemeType.NoAuth:
                    comboBoxGrantType.Visible = false;
                    labelGrantType.Visible = false;
                    _restApiSecurityControl = new NoAuthSecurityControl();
                    break;
                case ApiSecuritySchemeType.ApiKey:
                    comboBoxGrantType.Visible = false;
                    labelGrantType.Visible = false;
                    _restApiSecurityControl = new ApiKeySecurityControl(type);
                    ((ApiKeySecurityControl)_restApiSecurityControl).SetSecurity(AuthList);
                    break;
                case ApiSecuritySchemeType.OAuth1:
                    comboBoxGrantType.Visible = false;
                    labelGrantType.Visible = false;
                    _restApiSecurityControl = new OAuth1SecurityControl(type);
                    ((OAuth1SecurityControl)_restApiSecurityControl).SetSecurity(AuthList);
                    break;
                // No editor is created in this case itself: filling the grant combo fires its
                // handler, which builds the editor through SetAuthGrantTypeControl.
                case ApiSecuritySchemeType.OAuth2:
                    comboBoxGrantType.Visible = true;
                    labelGrantType.Visible = true;
                    FillGrantTypeCombo(type.Flows);
                    // In bypass mode the editor is rebuilt from the saved flow type and URLs,
                    // under a scheme that carries only the OAuth2 type, replacing the one picked
                    // from the combo; AuthList must be set here.
                    if (bypassNameMatch)
                    {
                        var oAuthFlowObject = new OAuthFlowObject
                        {
                            OAuthFlowObjectType = AuthList.oAuthFlowObjectType,
                            AuthorizationUrl = AuthList.AuthUrl,
                            TokenUrl = AuthList.AccesTokenUrl
                        };
                        var restApiSecurity = new RestApiSecurity
                        {
                            Type = ApiSecuritySchemeType.OAuth2
                        };

                        SetAuthGrantTypeControl(oAuthFlowObject, restApiSecurity);
                    }

                    break;
                case ApiSecuritySchemeType.BearerToken:
                    comboBoxGrantType.Visible = false;
                    labelGrantType.Visible = false;
                    type.Type = ApiSecuritySchemeType.BearerToken;
                    _restApiSecurityControl = new BearerTokenSecurityControl(type);
                    ((BearerTokenSecurityControl)_restApiSecurityControl).SetSecurity(AuthList);
                    break;
                case ApiSecuritySchemeType.Http:
                    comboBoxGrantType.Visible = false;
                    labelGrantType.Visible = false;
                    type.Type = ApiSecuritySchemeType.Http;
                    _restApiSecurityControl = new BasicAuthSecurityControl(type);
                    ((BasicAuthSecurityControl)_restApiSecurityControl).SetSecurity(AuthList);
                    break;
            }
            // For OAuth2 this re-adds the editor that SetAuthGrantTypeControl already placed in
            // the panel.
            splitContainer1.Panel2.Controls.Clear();
            splitContainer1.Panel2.Controls.Add(_restApiSecurityControl);
            // Removing before adding keeps a single subscription even when SetAuthGrantTypeControl
            // has already subscribed to the same editor.
            _restApiSecurityControl.OnAuthListChanged -= ApiSecurityBaseControl_OnAuthListChanged;
            _restApiSecurityControl.OnAuthListChanged += new ApiSecurityBaseControl.AuthListChanged(ApiSecurityBaseControl_OnAuthListChanged);

            // For OAuth2 this is a second notification, after the one SetAuthGrantTypeControl sent
            // for the same editor.
            OnAuthListChanged?.Invoke(SaveAuthInfo());
            OnSecuritySchemeChanged?.Invoke();
        }

        /// <summary>
        /// Builds and seeds the editor for one OAuth2 grant type; any other flow type leaves the
        /// previous editor in place.
        /// </summary>
        public void SetAuthGrantTypeControl(OAuthFlowObject restApiAuthFlows, RestApiSecurity restApiSecurity)
        {
            switch (restApiAuthFlows.OAuthFlowObjectType)
            {
                case OAuthFlowObjectType.Implicit:
                    _restApiSecurityControl = new OAuthImplicitSecurityControl(restApiAuthFlows, restApiSecurity);
                    ((OAuthImplicitSecurityControl)_restApiSecurityControl).SetSecurity(AuthList);
                    break;
                case OAuthFlowObjectType.password:
                    _restApiSecurityControl = new OAuthPasswordCredentialsSecurityControl(restApiAuthFlows, restApiSecurity);
                    ((OAuthPasswordCredentialsSecurityControl)_restApiSecurityControl).SetSecurity(AuthList);
                    break;
                case OAuthFlowObjectType.authorization_code:
                    _restApiSecurityControl = new OAuthAuthrizationCodeSecurityControl(restApiAuthFlows, restApiSecurity);
                    ((OAuthAuthrizationCodeSecurityControl)_restApiSecurityControl).SetSecurity(AuthList);
                    break;
                case OAuthFlowObjectType.client_credentials:
                    _restApiSecurityControl = new OAuthClientCredentialsSecurityControl(restApiAuthFlows, restApiSecurity);
                    ((OAuthClientCredentialsSecurityControl)_restApiSecurityControl).SetSecurity(AuthList);
                    break;
            }
            splitContainer1.Panel2.Controls.Clear();
            splitContainer1.Panel2.Controls.Add(_restApiSecurityControl);

            // Listeners get the new editor's values before this control subscribes to that
            // editor's own change event.
            OnAuthListChanged?.Invoke(SaveAuthInfo());
            _restApiSecurityControl.OnAuthListChanged += new ApiSecurityBaseControl.AuthListChanged(ApiSecurityBaseControl_OnAuthListChanged);
            OnSecuritySchemeChanged?.Invoke();
        }

        public ApiSecurityBaseControl GetApiSecurityObject()
        {
            return _restApiSecurityControl;
        }
        
        /// <summary>
        /// Default scheme list with six entries, one per type except OAuth1; OAuth2 carries the
        /// default flows, and IntegratedAuth is dropped again by FillCombo.
        /// </summary>
        public List<RestApiSecurity> GetCustomRestApiSecurities()
        {
            return new List<RestApiSecurity>
            {
                new RestApiSecurity {Type = ApiSecuritySchemeType.IntegratedAuth, Scheme = "bearer"},
                new RestApiSecurity {Type = ApiSecuritySchemeType.NoAuth},
                new RestApiSecurity {Type = ApiSecuritySchemeType.OAuth2, Flows = GetCustomOAuthFlowObjects()},
                new RestApiSecurity {Type = ApiSecuritySchemeType.ApiKey},
                new RestApiSecurity {Type = ApiSecuritySchemeType.Http, Scheme = "basic"},
                new RestApiSecurity {Type = ApiSecuritySchemeType.BearerToken, Scheme = "bearer"}
            };
        }

        /// <summary>
        /// Four default flows with empty URLs; their display text is left empty because
        /// FillGrantTypeCombo fills it in.
        /// </summary>
        public List<OAuthFlowObject> GetCustomOAuthFlowObjects()
        {
            return new List<OAuthFlowObject>
            {
                new OAuthFlowObject {AuthorizationUrl = string.Empty, RefreshUrl = string.Empty, TokenUrl = string.Empty, OAuthFlowObjectType = OAuthFlowObjectType.Implicit, OAuthFlowObjectTypeString = string.Empty},
                new OAuthFlowObject {AuthorizationUrl = string.Empty, RefreshUrl = string.Empty, TokenUrl = string.Empty, OAuthFlowObjectType = OAuthFlowObjectType.authorization_code, OAuthFlowObjectTypeString = string.Empty},
                new OAuthFlowObject {AuthorizationUrl = string.Empty, RefreshUrl = string.Empty, TokenUrl = string.Empty, OAuthFlowObjectType = OAuthFlowObjectType.password, OAuthFlowObjectTypeString = string.Empty},
                new OAuthFlowObject {AuthorizationUrl = string.Empty, RefreshUrl = string.Empty, TokenUrl = string.Empty, OAuthFlowObjectType = OAuthFlowObjectType.client_credentials, OAuthFlowObjectTypeString = string.Empty}
            };
        }
        #endregion

        #region private methods

        /// <summary>
        /// Reads the current editor's values into an OAuthTokenParam stamped with the scheme type;
        /// with no editor yet it returns a new, empty parameter object.
        /// </summary>
        public OAuthTokenParam SaveAuthInfo()
        {
            var oAuthTokenParam = new OAuthTokenParam();

            var baseControl = _restApiSecurityControl as ApiSecurityBaseControl;

            if (baseControl == null)
                return oAuthTokenParam;

            // Each branch runs the editor's validation first and ignores its result, then takes
            // the editor's own parameter object and sets the scheme type on it.
            if (baseControl is OAuthPasswordCredentialsSecurityControl passwordObj)
            {
                passwordObj.ApplyValidation();
                var info = passwordObj.OAuthInfo;
                oAuthTokenParam = info;
                oAuthTokenParam.ApiSecuritySchemeType = ApiSecuritySchemeType.OAuth2;
                oAuthTokenParam.Name = info.Name;
            }
            else if (baseControl is OAuthImplicitSecurityControl implicitObj)
            {
                implicitObj.ApplyValidation();
                var info = implicitObj.OAuthInfo;
                oAuthTokenParam = info;
                oAuthTokenParam.ApiSecuritySchemeType = ApiSecuritySchemeType.OAuth2;
                oAuthTokenParam.Name = info.Name;
            }
            else if (baseControl is OAuthAuthrizationCodeSecurityControl authCodeObj)
            {
                authCodeObj.ApplyValidtion();
                var info = authCodeObj.OAuthInfo;
                oAuthTokenParam = info;
                oAuthTokenParam.ApiSecuritySchemeType = ApiSecuritySchemeType.OAuth2;
                oAuthTokenParam.Name = info.Name;
            }
            else if (baseControl is OAuthClientCredentialsSecurityControl clientCredObj)
            {
                clientCredObj.ApplyValidation();
                var info = clientCredObj.OAuthInfo;
                oAuthTokenParam = info;
                oAuthTokenParam.ApiSecuritySchemeType = ApiSecuritySchemeType.OAuth2;
                oAuthTokenParam.Name = info.Name;
            }
            else if (baseControl is ApiKeySecurityControl apiKeyObj)
            {
                apiKeyObj.ApplyValidtion();
                var info = apiKeyObj.ApiKeyInfo;
                oAuthTokenParam = info;
                oAuthTokenParam.ApiSecuritySchemeType = ApiSecuritySchemeType.ApiKey;
                oAuthTokenParam.Name = info.Name;
            }
            else if (baseControl is BasicAuthSecurityControl basicAuthObj)
            {
                basicAuthObj.ApplyValidtion();
                var info = basicAuthObj.BasicAuthParams;
                oAuthTokenParam = info;
                oAuthTokenParam.ApiSecuritySchemeType = ApiSecuritySchemeType.Http;
                oAuthTokenParam.Name = info.Name;
            }
            else if (baseControl is OAuth1SecurityControl oAuthObj)
            {
                oAuthObj.ApplyValidtion();
                var info = oAuthObj.OAuthInfo;
                oAuthTokenParam = info;
                oAuthTokenParam.ApiSecuritySchemeType = ApiSecuritySchemeType.OAuth1;
                oAuthTokenParam.Name = info.Name;
            }
            else if (baseControl is BearerTokenSecurityControl bearerTokenObj)
            {
                var info = bearerTokenObj.BearerTokenParams;
                oAuthTokenParam = info;
                oAuthTokenParam.ApiSecuritySchemeType = ApiSecuritySchemeType.BearerToken;
                oAuthTokenParam.Name = info.Name;
            }
            else if (baseControl is NoAuthSecurityControl)
            {
                oAuthTokenParam.ApiSecuritySchemeType = ApiSecuritySchemeType.NoAuth;
                oAuthTokenParam.Name = string.Empty;
            }
            else if (baseControl is IntegratedAuthSecurityControl)
            {
                oAuthTokenParam.ApiSecuritySchemeType = ApiSecuritySchemeType.IntegratedAuth;
                oAuthTokenParam.Name = string.Empty;
            }

            return oAuthTokenParam;
        }

        /// <summary>
        /// Stores the saved settings and selects the first listed scheme of the same type; if none
        /// is listed, for example IntegratedAuth, only AuthList changes.
        /// </summary>
        public void SetAuthInfo(OAuthTokenParam oAuthTokenParam, bool bypassNameMatch = false)
        {
            AuthList = oAuthTokenParam;

            RestApiSecurity selectedSecurity = null;
            foreach (RestApiSecurity item in comboBox2.Items)
            {
                if (item.Type == oAuthTokenParam.ApiSecuritySchemeType)
                {
                    selectedSecurity = item;
                    break;
                }
            }

            var indexOf = selectedSecurity != null ? comboBox2.Items.IndexOf(selectedSecurity) : -1;
            if (indexOf > -1)
            {
                // In bypass mode the saved flow's URLs are merged into the scheme first, and both
                // handlers are detached so that the index changes below do not build editors from
                // the combos.
                if (bypassNameMatch)
                {
                    FillOAuth2Fields(selectedSecurity , oAuthTokenParam);
                    comboBox2.SelectedIndexChanged -= ComboBox2_SelectedIndexChanged;
                    comboBoxGrantType.SelectedIndexChanged -= ComboBoxGrantType_SelectedIndexChanged;
                }

                // Without bypass, a changed index fires the handler, which builds the editor, and
                // the direct call below builds it again.
                comboBox2.SelectedIndex = indexOf;
                SetSecurityControls(selectedSecurity, bypassNameMatch);

                if (bypassNameMatch)
                {
                    // Handlers are reattached only after the editor has been built, so later user
                    // selections work normally.
                    comboBox2.SelectedIndexChanged += ComboBox2_SelectedIndexChanged;
                    comboBoxGrantType.SelectedIndexChanged += ComboBoxGrantType_SelectedIndexChanged;
                }
            }
        }

        /// <summary>
        /// Non-OAuth2 schemes are returned untouched; Flows must not be null.
        /// </summary>
        private RestApiSecurity FillOAuth2Fields(RestApiSecurity apiSecurity, OAuthTokenParam tokenParam)
        {
            if (apiSecurity.Type != ApiSecuritySchemeType.OAuth2) return apiSecurity;

            var canAdd = false;
            // The saved flow's URLs overwrite those of the flow with the same type, or the flow is
            // appended if it is missing; a saved password flow absent from Flows becomes a new
            // entry, so the grant combo offers it.
            var oAuth2Obj = apiSecurity.Flows.Where(x => x.OAuthFlowObjectType == tokenParam.oAuthFlowObjectType)
                .FirstOrDefault();
            
            if (oAuth2Obj == null)
            {
                canAdd = true;
                oAuth2Obj = new OAuthFlowObject
                {
                    OAuthFlowObjectType = tokenParam.oAuthFlowObjectType,
                };
            }

            oAuth2Obj.AuthorizationUrl = tokenParam.AuthUrl;
            oAuth2Obj.TokenUrl = tokenParam.AccesTokenUrl;
                
            if (canAdd)
                apiSecurity.Flows.Add(oAuth2Obj);

            return apiSecurity;
        }

        /// <summary>
        /// Relays the editor's argument-less event as a fresh snapshot of its values.
        /// </summary>
        private void ApiSecurityBaseControl_OnAuthListChanged()
        {
            OnAuthListChanged?.Invoke(SaveAuthInfo());
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: scheme controls on the left panel, editors in Panel2; the grant-type
        /// row starts hidden and only SetSecurityControls shows it, for OAuth2.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitContainer1 = new SplitContainer();
            this.labelGrantType = new Label();
            this.comboBoxGrantType = new ComboBox();
            this.labelSecurityTpe = new Label();
            this.comboBox2 = new ComboBox();
            ((ISupportInitialize)this.splitContainer1).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.BackColor = SystemColors.Control;
            this.splitContainer1.BorderStyle = BorderStyle.FixedSingle;
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Location = new Point(0, 0);
            this.splitContainer1.Margin = new Padding(4, 4, 4, 4);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.BackColor = SystemColors.Window;
            this.splitContainer1.Panel1.Controls.Add(this.labelGrantType);
            this.splitContainer1.Panel1.Controls.Add(this.comboBoxGrantType);
            this.splitContainer1.Panel1.Controls.Add(this.labelSecurityTpe);
            this.splitContainer1.Panel1.Controls.Add(this.comboBox2);
            this.splitContainer1.Size = new Size(900, 326);
            this.splitContainer1.SplitterDistance = 265;
            this.splitContainer1.SplitterWidth = 5;
            this.splitContainer1.TabIndex = 0;
            // 
            // labelGrantType
            // 
            this.labelGrantType.AutoSize = true;
            this.labelGrantType.Location = new Point(8, 82);
            this.labelGrantType.Margin = new Padding(4, 0, 4, 0);
            this.labelGrantType.Name = "labelGrantType";
            this.labelGrantType.Size = new Size(84, 17);
            this.labelGrantType.TabIndex = 3;
            this.labelGrantType.Text = "Grant Type:";
            this.labelGrantType.Visible = false;
            // 
            // comboBoxGrantType
            // 
            this.comboBoxGrantType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxGrantType.FormattingEnabled = true;
            this.comboBoxGrantType.Location = new Point(9, 108);
            this.comboBoxGrantType.Margin = new Padding(4, 4, 4, 4);
            this.comboBoxGrantType.Name = "comboBoxGrantType";
            this.comboBoxGrantType.Size = new Size(241, 24);
            this.comboBoxGrantType.TabIndex = 2;
            this.comboBoxGrantType.Visible = false;
            // 
            // labelSecurityTpe
            // 
            this.labelSecurityTpe.AutoSize = true;
            this.labelSecurityTpe.Location = new Point(8, 16);
            this.labelSecurityTpe.Margin = new Padding(4, 0, 4, 0);
            this.labelSecurityTpe.Name = "labelSecurityTpe";
            this.labelSecurityTpe.Size = new Size(99, 17);
            this.labelSecurityTpe.TabIndex = 1;
            this.labelSecurityTpe.Text = "Security Type:";
            // 
            // comboBox2
            // 
            this.comboBox2.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox2.FormattingEnabled = true;
            this.comboBox2.Location = new Point(9, 42);
            this.comboBox2.Margin = new Padding(4, 4, 4, 4);
            this.comboBox2.Name = "comboBox2";
            this.comboBox2.Size = new Size(241, 24);
            this.comboBox2.TabIndex = 0;
            // 
            // ApiSecurityControl
            // 
            this.AutoScaleDimensions = new SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Margin = new Padding(4, 4, 4, 4);
            this.Name = "ApiSecurityControl";
            this.Size = new Size(900, 326);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            ((ISupportInitialize)this.splitContainer1).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    } 
    
}
