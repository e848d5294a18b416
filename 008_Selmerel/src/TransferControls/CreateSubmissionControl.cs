/*
 * Edits a create-submission workflow step: connection details, file path, organization, file type,
 * channel and notes, with each control writing its value back to the step's data as the user
 * changes it. RefreshView copies that data into the controls under the _IsRefreshing flag, then
 * fetches organization and file-type lists from the web API using a bearer token. The
 * _tryAuthentication flag is shared state across these calls: credential edits and RefreshView set
 * it, and any failed fetch clears it, so a bad URL or login yields one error instead of one per
 * focus or selection. Recent connections come from a user MRU list stored as XML.
 */
using Selmerel.Transfer.Workflow;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Http;
using System.Windows.Forms;

using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.Transfer;
using Selmerel.IDE;
using Newtonsoft.Json;

namespace Selmerel.TransferControls
{
    public class CreateSubmissionControl : FlowActionControlBase
    {
        #region Fields

        /// <summary>
        /// True while RefreshView pushes Action values into the controls; every field handler
        /// returns early then, so those programmatic changes are not written back to Action and do
        /// not trigger extra loads.
        /// </summary>
        private bool _IsRefreshing;
        
        private IContainer components;
        private ComboBox comboBoxRecent;
        private Label label2;
        private TextBox textBoxPassword;
        private TextBox textBoxUserName;
        private TextBox textBoxApiUrl;
        private Label lblPassword;
        private Label lblUserName;
        private Label lblApiUrl;
        protected FilePathTextBoxAndButtonControl fileTextBoxAndButtonResponseFile;
        private SplitButton splitButton;
        private Label labelFilePath;
        private ComboBox comboBoxOrganization;
        private Label labelOrganization;
        private ComboBox comboBoxFileType;
        private Label labelFileType;
        private TextBox textBoxChannel;
        private Label labelChannel;
        private TextBox textBoxNotes;
        private Label labelNotes;
        /// <summary>
        /// Gate for the API calls in LoadOrganizations and LoadFileTypes: set true by RefreshView
        /// and by edits to URL, user name or password, set false after any failed call, so a
        /// failing connection is not retried until one of those changes.
        /// </summary>
        private bool _tryAuthentication = true;
        /// <summary>
        /// Key into the user's MRU lists from which the Recent combo is filled; see MruTagName.
        /// </summary>
        private string _MruTagName = "WebPortalConnection";
        #endregion

        public CreateSubmissionControl()
        {
            InitializeComponent();

            // Handlers are attached only after InitializeComponent, so the designer's own property
            // assignments never reach them.
            textBoxApiUrl.TextChanged += TextBoxApiUrl_TextChanged;
            textBoxPassword.TextChanged += TextBoxPassword_TextChanged;
            textBoxUserName.TextChanged += TextBoxUserName_TextChanged;
            fileTextBoxAndButtonResponseFile.FilePathChanged += FileTextBoxAndButtonResponseFile_FilePathChanged;
            textBoxChannel.TextChanged += TextBoxChannel_TextChanged;
            textBoxNotes.TextChanged += TextBoxNotes_TextChanged;
            comboBoxRecent.SelectedIndexChanged += ComboBoxRecent_SelectedIndexChanged;
            comboBoxFileType.SelectedIndexChanged += ComboBoxFileType_SelectedIndexChanged;
            comboBoxOrganization.SelectedIndexChanged += ComboBoxOrganization_SelectedIndexChanged;
            comboBoxOrganization.GotFocus += ComboBoxOrganization_GotFocus;
            comboBoxFileType.GotFocus += ComboBoxFileType_GotFocus;
        }
        
        #region Properties

        /// <summary>
        /// Typed view of the base Action; yields null when the assigned item is not an
        /// IFlowItemDataCreateSubmission, and the handlers below dereference it.
        /// </summary>
        public IFlowItemDataCreateSubmission Action
        {
            get { return base.Action as IFlowItemDataCreateSubmission; }
            set { base.Action = value; }
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Guarded by the base _Suspended flag rather than _IsRefreshing, because FillRecentCombo
        /// sets _Suspended while it rebuilds the list. Picking a saved connection copies URL, user
        /// name and password into Action and calls RefreshView, which redisplays them and reloads
        /// both lookup lists with authentication re-enabled.
        /// </summary>
        private void ComboBoxRecent_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Suspended)
            {
                return;
            }

            if (comboBoxRecent.SelectedItem is WebPortalInfo)
            {
                WebPortalInfo item = comboBoxRecent.SelectedItem as WebPortalInfo;
                Action.ApiUrl = item.Url;
                Action.UserName = item.UserName;
                Action.Password = item.Password;
                RefreshView();
            }
            
        }

        private void FileTextBoxAndButtonResponseFile_FilePathChanged(object sender, EventArgs e)
        {
            if (_IsRefreshing)
            {
                return;
            }
            Action.FilePath = fileTextBoxAndButtonResponseFile.FilePath.Path;
        }

        private void TextBoxUserName_TextChanged(object sender, EventArgs e)
        {
            if (_IsRefreshing)
            {
                return;
            }
            Action.UserName = textBoxUserName.Text;
            _tryAuthentication = true;
        }

        private void TextBoxPassword_TextChanged(object sender, EventArgs e)
        {
            if (_IsRefreshing)
            {
                return;
            }

            Action.Password = textBoxPassword.Text;
            _tryAuthentication = true;
        }

        private void TextBoxApiUrl_TextChanged(object sender, EventArgs e)
        {
            if (_IsRefreshing)
            {
                return;
            }
            Action.ApiUrl = textBoxApiUrl.Text;
            _tryAuthentication = true;
        }

        private void ComboBoxOrganization_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_IsRefreshing)
            {
                return;
            }
            
            // The file types are reloaded because the file-type request is filtered by the
            // organization just stored.
            Action.OrganizationId = ((EntityForLookUp)comboBoxOrganization.SelectedItem).Id;
            LoadFileTypes();
        }
        private void ComboBoxFileType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_IsRefreshing)
            {
                return;
            }

            Action.FileTypeId = ((EntityForLookUp)comboBoxFileType.SelectedItem).Id;
        }

        private void TextBoxNotes_TextChanged(object sender, EventArgs e)
        {
            if (_IsRefreshing)
            {
                return;
            }

            Action.Notes = textBoxNotes.Text;
        }

        private void TextBoxChannel_TextChanged(object sender, EventArgs e)
        {
            if (_IsRefreshing)
            {
                return;
            }

            Action.Channel = textBoxChannel.Text;
        }

        private void ComboBoxOrganization_GotFocus(object sender, EventArgs e)
        {
            if (_IsRefreshing)
            {
                return;
            }

            // Organizations are fetched on focus only while the list is empty; once a DataSource
            // is bound, focusing again makes no call.
            if (comboBoxOrganization.Items.Count == 0)
                LoadOrganizations();
        }

        private void ComboBoxFileType_GotFocus(object sender, EventArgs e)
        {
            if (_IsRefreshing)
            {
                return;
            }

            if (comboBoxFileType.Items.Count == 0)
                LoadFileTypes();
        }
        #endregion

        /// <summary>
        /// Returns without a message unless URL, user name and password are all non-empty, and
        /// makes no call while _tryAuthentication is false. It fetches a token, GETs the
        /// organization list with a bearer header and binds the rows in data to the organization
        /// combo by Id and Name. A null token, a non-success status or any exception shows an error
        /// and clears _tryAuthentication.
        /// </summary>
        public void LoadOrganizations()
        {
            if (string.IsNullOrEmpty(Action.ApiUrl) || string.IsNullOrEmpty(Action.UserName) || string.IsNullOrEmpty(Action.Password))
                return;

            try
            {
                if (_tryAuthentication)
                {
                    var token = SubmissionAuthenticationToken.GetToken(Action.ApiUrl, Action.UserName, Action.Password);
                    if (token == null)
                    {
                        InfoBox.ShowError(Localizable.Messages.InvalidApiUrlOrCredentials.Text);
                        _tryAuthentication = false;
                        return;
                    }

                    // The path is appended to ApiUrl as is, so the URL must end with a slash: a
                    // base ending in "/portal/" gives "/portal/api/OrganizationList", while
                    // "/portal" would give "/portalapi/OrganizationList".
                    var uri = Action.ApiUrl + "api/OrganizationList";
                    using (var client = new HttpClient())
                    {
                        // With a blank access token the request is sent without an Authorization
                        // header.
                        if (!string.IsNullOrWhiteSpace(token.access_token))
                        {
                            client.DefaultRequestHeaders.Clear();
                            client.DefaultRequestHeaders.Add("Authorization", "Bearer " + (token.access_token));
                        }

                        var response = client.GetAsync(uri).Result;
                        if (response.IsSuccessStatusCode)
                        {
                            var entityList = JsonConvert.DeserializeObject<EntityList>(response.Content.ReadAsStringAsync().Result);
                            // Assigning DataSource can select the first entry and raise
                            // SelectedIndexChanged; outside RefreshView that handler stores its Id
                            // in OrganizationId and loads the file types.
                            comboBoxOrganization.DataSource = entityList.data;
                            comboBoxOrganization.ValueMember = "Id";
                            comboBoxOrganization.DisplayMember = "Name";
                        }
                        else
                        {
                            InfoBox.ShowError(Localizable.Messages.InvalidApiUrlOrCredentials.Text);
                            _tryAuthentication = false;
                            return;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Network failures, a body that fails to deserialize and a null list all end here
                // and get the same generic API message.
                InfoBox.ShowError(Localizable.Messages.SomeProblemHasOccurredWhileGettingDataFromTheAPI.Text);
                _tryAuthentication = false;
            }
        }

        /// <summary>
        /// Same flow as LoadOrganizations, against the active file-type list; the organization
        /// handler also calls it, so changing the organization refreshes this list.
        /// </summary>
        public void LoadFileTypes()
        {
            if (string.IsNullOrEmpty(Action.ApiUrl) || string.IsNullOrEmpty(Action.UserName) || string.IsNullOrEmpty(Action.Password))
                return;

            try
            {
                if (_tryAuthentication)
                {
                    var token = SubmissionAuthenticationToken.GetToken(Action.ApiUrl, Action.UserName, Action.Password);

                    if (token == null)
                    {
                        InfoBox.ShowError(Localizable.Messages.InvalidApiUrlOrCredentials.Text);
                        _tryAuthentication = false;
                        return;
                    }

                    var uri = Action.ApiUrl + "api/ActiveFileTypeList";
                    // The filter is added only for a positive id: OrganizationId 7 appends
                    // "?OrganizationID=7", while 0 requests the unfiltered list.
                    if (Action.OrganizationId > 0)
                    {
                        uri += string.Format("?OrganizationID={0}", Action.OrganizationId);
                    }
                    using (var client = new HttpClient())
                    {
                        if (!string.IsNullOrWhiteSpace(token.access_token))
                        {
                            client.DefaultRequestHeaders.Clear();
                            client.DefaultRequestHeaders.Add("Authorization", "Bearer " + (token.access_token));
                        }

                        var response = client.GetAsync(uri).Result;
                        if (response.IsSuccessStatusCode)
                        {
                            var entityList = JsonConvert.DeserializeObject<EntityList>(response.Content.ReadAsStringAsync().Result);
                            comboBoxFileType.DataSource = entityList.data;
                            comboBoxFileType.ValueMember = "Id";
                            comboBoxFileType.DisplayMember = "Name";
                        }
                        else
                        {
                            InfoBox.ShowError(Localizable.Messages.InvalidApiUrlOrCredentials.Text);
                            _tryAuthentication = false;
                            return;
                        }
                    }
                }
            }
            catch (Exception)
            {
                InfoBox.ShowError(Localizable.Messages.SomeProblemHasOccurredWhileGettingDataFromTheAPI.Text);
                _tryAuthentication = false;
            }
        }

        /// <summary>
        /// Order matters here. Text fields are filled first under _IsRefreshing; _tryAuthentication
        /// is then reset so the loads run even after an earlier failure, and if the organization
        /// load fails it clears the flag again, so LoadFileTypes skips without a second error.
        /// SelectedValue is set only after both lists are bound, since it is matched against the
        /// bound Id values.
        /// </summary>
        protected override void RefreshView()
        {
            _IsRefreshing = true;
            textBoxApiUrl.Text = Action.ApiUrl;
            textBoxUserName.Text = Action.UserName;
            textBoxPassword.Text = Action.Password;
            fileTextBoxAndButtonResponseFile.FilePath = new FilePath(Action.FilePath, true);
            textBoxNotes.Text = Action.Notes;
            textBoxChannel.Text = Action.Channel;
            _tryAuthentication = true;
            LoadOrganizations();
            LoadFileTypes();
            comboBoxOrganization.SelectedValue = Action.OrganizationId;
            comboBoxFileType.SelectedValue = Action.FileTypeId;

            _IsRefreshing = false;
        }

        /// <summary>
        /// Setting the tag rebuilds the Recent combo; FillRecentCombo is called only from here, so
        /// the list stays empty until a tag is assigned, even for the default.
        /// </summary>
        public string MruTagName
        {
            set
            {
                _MruTagName = value;
                FillRecentCombo();
            }
            get
            {
                return _MruTagName;
            }
        }
        /// <summary>
        /// Each MRU entry's Name holds a WebPortalInfo serialized as XML; entries that fail to
        /// convert are skipped without notice. _Suspended keeps ComboBoxRecent_SelectedIndexChanged
        /// from reacting to the clear and the adds.
        /// </summary>
        private void FillRecentCombo()
        {
            _Suspended = true;

            comboBoxRecent.Items.Clear();

            foreach (MruItem item in JaldaLinContext.UserContext.GetListForDisplay(MruTagName))
            {
                try
                {
                    WebPortalInfo itmName = (WebPortalInfo)XmlConverter.XmlToClassObject(item.Name, typeof(WebPortalInfo));
                    comboBoxRecent.Items.Add(itmName);
                }
                catch
                { }
            }
            comboBoxRecent.DisplayMember = "DisplayText";

            _Suspended = false;
        }
       
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
        }

        /// <summary>
        /// Releases the designer container, which also owns splitButton since it was created with
        /// that container, before base disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout; the password box masks input with '*', and both lookup combos are
        /// DropDownList, so only entries returned by the API can be chosen.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.comboBoxRecent = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.textBoxUserName = new System.Windows.Forms.TextBox();
            this.textBoxApiUrl = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.lblUserName = new System.Windows.Forms.Label();
            this.lblApiUrl = new System.Windows.Forms.Label();
            this.fileTextBoxAndButtonResponseFile = new Selmerel.WindowsControls.FilePathTextBoxAndButtonControl();
            this.splitButton = new Selmerel.WindowsControls.SplitButton(this.components);
            this.labelFilePath = new System.Windows.Forms.Label();
            this.comboBoxOrganization = new System.Windows.Forms.ComboBox();
            this.labelOrganization = new System.Windows.Forms.Label();
            this.comboBoxFileType = new System.Windows.Forms.ComboBox();
            this.labelFileType = new System.Windows.Forms.Label();
            this.textBoxChannel = new System.Windows.Forms.TextBox();
            this.labelChannel = new System.Windows.Forms.Label();
            this.textBoxNotes = new System.Windows.Forms.TextBox();
            this.labelNotes = new System.Windows.Forms.Label();
            this.fileTextBoxAndButtonResponseFile.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboBoxRecent
            // 
            this.comboBoxRecent.BackColor = System.Drawing.SystemColors.Window;
            this.comboBoxRecent.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRecent.FormattingEnabled = true;
            this.comboBoxRecent.Location = new System.Drawing.Point(122, 20);
            this.comboBoxRecent.Name = "comboBoxRecent";
            this.comboBoxRecent.Size = new System.Drawing.Size(426, 21);
            this.comboBoxRecent.TabIndex = 43;
            // 
            // label2
            // 
            this.label2.AutoEllipsis = true;
            this.label2.BackColor = System.Drawing.SystemColors.Window;
            this.label2.Location = new System.Drawing.Point(22, 23);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(94, 17);
            this.label2.TabIndex = 42;
            this.label2.Text = "Recent:";
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new System.Drawing.Point(122, 116);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new System.Drawing.Size(426, 20);
            this.textBoxPassword.TabIndex = 41;
            // 
            // textBoxUserName
            // 
            this.textBoxUserName.Location = new System.Drawing.Point(122, 90);
            this.textBoxUserName.Name = "textBoxUserName";
            this.textBoxUserName.Size = new System.Drawing.Size(426, 20);
            this.textBoxUserName.TabIndex = 40;
            // 
            // textBoxApiUrl
            // 
            this.textBoxApiUrl.Location = new System.Drawing.Point(122, 64);
            this.textBoxApiUrl.Name = "textBoxApiUrl";
            this.textBoxApiUrl.Size = new System.Drawing.Size(426, 20);
            this.textBoxApiUrl.TabIndex = 39;
            // 
            // lblPassword
            // 
            this.lblPassword.AutoEllipsis = true;
            this.lblPassword.Location = new System.Drawing.Point(23, 119);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(94, 17);
            this.lblPassword.TabIndex = 38;
            this.lblPassword.Text = "Password:";
            // 
            // lblUserName
            // 
            this.lblUserName.AutoEllipsis = true;
            this.lblUserName.Location = new System.Drawing.Point(23, 93);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new System.Drawing.Size(93, 17);
            this.lblUserName.TabIndex = 37;
            this.lblUserName.Text = "User Name:";
            // 
            // lblApiUrl
            // 
            this.lblApiUrl.AutoEllipsis = true;
            this.lblApiUrl.Location = new System.Drawing.Point(23, 67);
            this.lblApiUrl.Name = "lblApiUrl";
            this.lblApiUrl.Size = new System.Drawing.Size(93, 17);
            this.lblApiUrl.TabIndex = 36;
            this.lblApiUrl.Text = "Api Url:";
            // 
            // fileTextBoxAndButtonResponseFile
            // 
            this.fileTextBoxAndButtonResponseFile.AllowFileEdit = true;
            this.fileTextBoxAndButtonResponseFile.AllowSkinning = true;
            this.fileTextBoxAndButtonResponseFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fileTextBoxAndButtonResponseFile.ApplyControlFormatting = false;
            this.fileTextBoxAndButtonResponseFile.BackColor = System.Drawing.SystemColors.Window;
            this.fileTextBoxAndButtonResponseFile.Controls.Add(this.splitButton);
            this.fileTextBoxAndButtonResponseFile.FileTypes = ((Selmerel.Core.FileTypes)(((Selmerel.Core.FileTypes.Csv | Selmerel.Core.FileTypes.DTF) 
            | Selmerel.Core.FileTypes.Xml)));
            this.fileTextBoxAndButtonResponseFile.FileUsage = Selmerel.Core.FileUsage.General;
            this.fileTextBoxAndButtonResponseFile.IsDirectory = false;
            this.fileTextBoxAndButtonResponseFile.Location = new System.Drawing.Point(122, 143);
            this.fileTextBoxAndButtonResponseFile.Margin = new System.Windows.Forms.Padding(4);
            this.fileTextBoxAndButtonResponseFile.Name = "fileTextBoxAndButtonResponseFile";
            this.fileTextBoxAndButtonResponseFile.Size = new System.Drawing.Size(382, 55);
            this.fileTextBoxAndButtonResponseFile.TabIndex = 35;
            // 
            // splitButton
            // 
            this.splitButton.AllowSkinning = true;
            this.splitButton.ApplyControlFormatting = false;
            this.splitButton.BackColor = System.Drawing.SystemColors.Window;
            this.splitButton.Location = new System.Drawing.Point(299, 0);
            this.splitButton.Margin = new System.Windows.Forms.Padding(4);
            this.splitButton.Name = "splitButton";
            this.splitButton.Size = new System.Drawing.Size(36, 20);
            this.splitButton.TabIndex = 0;
            // 
            // labelFilePath
            // 
            this.labelFilePath.AutoEllipsis = true;
            this.labelFilePath.Location = new System.Drawing.Point(23, 143);
            this.labelFilePath.Name = "labelFilePath";
            this.labelFilePath.Size = new System.Drawing.Size(93, 17);
            this.labelFilePath.TabIndex = 34;
            this.labelFilePath.Text = "File Path";
            // 
            // comboBoxOrganization
            // 
            this.comboBoxOrganization.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.comboBoxOrganization.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBoxOrganization.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxOrganization.FormattingEnabled = true;
            this.comboBoxOrganization.Location = new System.Drawing.Point(119, 205);
            this.comboBoxOrganization.Name = "comboBoxOrganization";
            this.comboBoxOrganization.Size = new System.Drawing.Size(429, 21);
            this.comboBoxOrganization.TabIndex = 45;
            // 
            // labelOrganization
            // 
            this.labelOrganization.AutoEllipsis = true;
            this.labelOrganization.Location = new System.Drawing.Point(22, 205);
            this.labelOrganization.Name = "labelOrganization";
            this.labelOrganization.Size = new System.Drawing.Size(89, 17);
            this.labelOrganization.TabIndex = 44;
            this.labelOrganization.Text = "Organization:";
            // 
            // comboBoxFileType
            // 
            this.comboBoxFileType.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.comboBoxFileType.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBoxFileType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxFileType.FormattingEnabled = true;
            this.comboBoxFileType.Location = new System.Drawing.Point(119, 232);
            this.comboBoxFileType.Name = "comboBoxFileType";
            this.comboBoxFileType.Size = new System.Drawing.Size(429, 21);
            this.comboBoxFileType.TabIndex = 47;
            // 
            // labelFileType
            // 
            this.labelFileType.AutoEllipsis = true;
            this.labelFileType.Location = new System.Drawing.Point(22, 232);
            this.labelFileType.Name = "labelFileType";
            this.labelFileType.Size = new System.Drawing.Size(89, 17);
            this.labelFileType.TabIndex = 46;
            this.labelFileType.Text = "File Type:";
            // 
            // textBoxChannel
            // 
            this.textBoxChannel.Location = new System.Drawing.Point(119, 259);
            this.textBoxChannel.Name = "textBoxChannel";
            this.textBoxChannel.Size = new System.Drawing.Size(429, 20);
            this.textBoxChannel.TabIndex = 49;
            // 
            // labelChannel
            // 
            this.labelChannel.AutoEllipsis = true;
            this.labelChannel.Location = new System.Drawing.Point(20, 262);
            this.labelChannel.Name = "labelChannel";
            this.labelChannel.Size = new System.Drawing.Size(93, 17);
            this.labelChannel.TabIndex = 48;
            this.labelChannel.Text = "Channel:";
            // 
            // textBoxNotes
            // 
            this.textBoxNotes.Location = new System.Drawing.Point(119, 285);
            this.textBoxNotes.Multiline = true;
            this.textBoxNotes.Name = "textBoxNotes";
            this.textBoxNotes.Size = new System.Drawing.Size(429, 59);
            this.textBoxNotes.TabIndex = 51;
            // 
            // labelNotes
            // 
            this.labelNotes.AutoEllipsis = true;
            this.labelNotes.Location = new System.Drawing.Point(20, 288);
            this.labelNotes.Name = "labelNotes";
            this.labelNotes.Size = new System.Drawing.Size(93, 17);
            this.labelNotes.TabIndex = 50;
            this.labelNotes.Text = "Notes:";
            // 
            // CreateSubmissionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textBoxNotes);
            this.Controls.Add(this.labelNotes);
            this.Controls.Add(this.textBoxChannel);
            this.Controls.Add(this.labelChannel);
            this.Controls.Add(this.comboBoxFileType);
            this.Controls.Add(this.labelFileType);
            this.Controls.Add(this.comboBoxOrganization);
            this.Controls.Add(this.labelOrganization);
            this.Controls.Add(this.comboBoxRecent);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.textBoxUserName);
            this.Controls.Add(this.textBoxApiUrl);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.lblUserName);
            this.Controls.Add(this.lblApiUrl);
            this.Controls.Add(this.fileTextBoxAndButtonResponseFile);
            this.Controls.Add(this.labelFilePath);
            this.Name = "CreateSubmissionControl";
            this.Size = new System.Drawing.Size(577, 356);
            this.fileTextBoxAndButtonResponseFile.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Shape of the JSON list responses; only data is read, the paging counts are ignored.
        /// </summary>
        private class EntityList
        {
            public int draw { get; set; }
            public int recordsFiltered { get; set; }
            public int recordsTotal { get; set; }
            public List<EntityForLookUp> data { get; set; }
            
        }

        /// <summary>
        /// Id and Name are bound as ValueMember and DisplayMember of both lookup combos.
        /// </summary>
        private class EntityForLookUp
        {
            public long Id { get; set; }
            public string Name { get; set; }
        }

        /// <summary>
        /// Base for commands tied to one control: the control constructor puts them in the
        /// "CreateSubmission" category and names each after its runtime type, so a subclass named X
        /// gets Name "X". The parameterless constructor sets none of these.
        /// </summary>
        internal abstract class CreateSubmissionControlCommands : CommandBase
        {
            #region Constructor / Destructor
            public CreateSubmissionControlCommands() { }

            public CreateSubmissionControlCommands(CreateSubmissionControl control)
            {
                Category = "CreateSubmission";
                CreateSubmissionControl = control;
                Name = GetType().Name;
            }

            #endregion

            public CreateSubmissionControl CreateSubmissionControl { get; set; }
        }
    }
}
