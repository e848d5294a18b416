/*
 * Binds the settings of a REST data-flow source item to a WinForms editor: HTTP method, base URL,
 * resource, authentication, paging range and repeating node path. RefreshView copies the item's
 * values into the controls while _ModifiedByRefresh is set. Each change handler returns early
 * while that flag is set, so only user edits are written back to the item. The chosen
 * authentication method decides which credential sub-editor is placed in panelAuth, and the
 * pagination group is moved below the resized authentication group. The repeating-node dropdown is
 * filled from the item's output layout through a rules interpreter context.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class RestSourceEditor : BaseDataFlowItemEditorControl
    {
        private EnumComboBox enumComboBoxPagingPattern;
        private EnumComboBox enumComboBoxRestMethod;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private GroupBox groupBox3;
        private Label label10;
        private Label label11;
        private Label label12;
        private Label label13;
        private Label label6;
        private Label label7;
        private Label label8;
        private Label label9;
        private NumericUpDown numericUpDownFirstPageOrItem;
        private NumericUpDown numericUpDownLastPageOrItem;
        private Panel panelAuth;
        private Label label1;
        private EnumComboBox enumAuthMethod;
        private TextBox textBoxBaseUrl;
        private Label label2;
        private RuleTreeCombo comboBoxRepeatingNode;
        private TextBox textBoxResource;

        public RestSourceEditor()
        {
            InitializeComponent();
            // NumericUpDown defaults to a Maximum of 100, and setting Value above Maximum throws.
            // Raising both limits lets any stored int page or item number load in RefreshView.
            numericUpDownFirstPageOrItem.Maximum = int.MaxValue;
            numericUpDownLastPageOrItem.Maximum  = int.MaxValue;
            // These three handlers, and the two repeating-node handlers below, are not wired in
            // InitializeComponent, so they are attached here.
            enumComboBoxPagingPattern.SelectedIndexChanged += enumComboBoxPagingPattern_SelectedIndexChanged;
            numericUpDownFirstPageOrItem.ValueChanged      += numericUpDownFirstPageOrItem_ValueChanged;
            numericUpDownLastPageOrItem.ValueChanged       += numericUpDownLastPageOrItem_ValueChanged;
            ((ObjectTree)comboBoxRepeatingNode.TreeDropDown).ShowElementNode = false;
            comboBoxRepeatingNode.ValueChanged                               += comboBoxRepeatingNode_ValueChanged;
            // Closing the tree dropdown also commits the path, through the same handler that
            // handles a value change.
            comboBoxRepeatingNode.DropDownHided                              += comboBoxRepeatingNode_ValueChanged;
            LoadPresetUrls();
            // The authentication group starts collapsed, as when no credential editor applies, and
            // the pagination group sits 10 pixels below it: 161 + 50 + 10 = 221.
            groupBox2.Height = 50;
            groupBox3.Top    = groupBox2.Top + groupBox2.Height + 10;
        }

        /// <summary>
        /// The as-cast yields null for any other item type. Every method below dereferences this
        /// property, so the editor needs Action to be a DataflowItemDataRest.
        /// </summary>
        private DataflowItemDataRest CurrentInstance => Action as DataflowItemDataRest;

        /// <summary>
        /// WinForms calls this to choose a scroll position when a child control gets focus.
        /// Returning the current display location keeps the view from jumping.
        /// </summary>
        protected override Point ScrollToControl(Control activeControl)
        {
            return DisplayRectangle.Location;
        }

        protected override void RefreshView()
        {
            // While this flag is set, the handlers fired by the control assignments below do not
            // write back into the item.
            _ModifiedByRefresh              = true;
            enumComboBoxRestMethod.EnumType = typeof(RestMethod);
            // The list collects every RestMethod value except Post and is passed as the combo's
            // EnumFilter. The paging list below does the same, leaving out Direct.
            var excludedRestMethod = new List<object>();

            foreach (var restMethod in EnumProcessor.GetAllValues(typeof(RestMethod)))
            {
                if ((RestMethod)restMethod == RestMethod.Post) continue;
                excludedRestMethod.Add(restMethod);
            }

            enumComboBoxRestMethod.EnumFilter = excludedRestMethod;
            enumAuthMethod.EnumType           = typeof(AuthenticationMethod);
            enumComboBoxPagingPattern.EnumType = typeof(RestPagingPattern);
            var excludedPaging = new List<object>();

            foreach (var paging in EnumProcessor.GetAllValues(typeof(RestPagingPattern)))
            {
                if ((RestPagingPattern)paging == RestPagingPattern.Direct) continue;
                excludedPaging.Add(paging);
            }

            enumComboBoxPagingPattern.EnumFilter = excludedPaging;
            textBoxBaseUrl.Text              = CurrentInstance.BaseUrl;
            textBoxResource.Text             = CurrentInstance.Resource;
            // The authentication combo's handler is suppressed during refresh, so the credential
            // panel is built here directly from the item's AuthenticationMethod.
            SetCredentialControl();
            enumComboBoxRestMethod.CurrentEnumValue    = CurrentInstance.RestMethod;
            enumComboBoxPagingPattern.CurrentEnumValue = CurrentInstance.PagingPattern;
            enumAuthMethod.CurrentEnumValue            = CurrentInstance.AuthenticationMethod;
            numericUpDownFirstPageOrItem.Value         = CurrentInstance.StartPageOrItemNumber;
            numericUpDownLastPageOrItem.Value          = CurrentInstance.EndPageOrItemNumber;
            // This runs after the method combo is set, so the pagination group matches the stored
            // method.
            SetPagingVisible();
            SetCombo();
            _ModifiedByRefresh = false;
        }

        private void SetCombo()
        {
            // The tree is filled before Value is assigned, so the stored path has nodes to match
            // against.
            FillCombo();
            comboBoxRepeatingNode.Value = CurrentInstance.RepeatingNodePath;
        }

        private void FillCombo()
        {
            ((ObjectTree)comboBoxRepeatingNode.TreeDropDown).Nodes.Clear();

            // The old nodes are already cleared at this point, so an item without an output layout
            // shows an empty tree.
            if (CurrentInstance.OutputLayout == null) return;
            var interpreter = new Selmerel.RulesEngine.NetInterpreter(false);
            interpreter.Options.AllowChildrenInPaths = true;
            // The layout metadata is declared under the root name "Record", so the paths shown in
            // the tree start from that name.
            interpreter.Declare("Record", CurrentInstance.OutputLayout.Meta, false);
            PopulateFieldNames(interpreter);
        }


        /// <summary>
        /// The return value is always true and FillCombo ignores it.
        /// </summary>
        private bool PopulateFieldNames(Selmerel.RulesEngine.NetInterpreter interpreter)
        {
            var treeControl = (ObjectTree)comboBoxRepeatingNode.TreeDropDown;
            treeControl.ShowDataTypes = true;
            treeControl.NetContext    = interpreter.Context;
            if( treeControl.TopNode != null )
                treeControl.TopNode.Expand();
            
            return true;
        }

        private void SetCredentialControl()
        {
            // The previous sub-editor is removed first, so only one credential editor is ever
            // hosted.
            panelAuth.Controls.Clear();
            var credential = GetCredentialEditor();

            if (credential == null)
            {
                // With no credential editor, the layout falls back to the collapsed height used by
                // the constructor.
                groupBox2.Height = 50;
                groupBox3.Top = groupBox2.Top + groupBox2.Height + 10;
                return;
            }

            credential.CurrentInstance = CurrentInstance;
            // The group grows to the editor's height plus 50 for the combo row. For example, an
            // editor 190 pixels high gives a group 240 pixels high, and the pagination group then
            // sits at 161 + 240 + 10 = 411.
            groupBox2.Height = ((Control)credential).Height + 50;
            groupBox3.Top = groupBox2.Top + groupBox2.Height + 10;
            panelAuth.Controls.Add((Control)credential);
        }

        private ICredentialEditor GetCredentialEditor()
        {
            // Five methods map to sub-editors. Any other value returns null and leaves the panel
            // empty.
            switch (CurrentInstance.AuthenticationMethod)
            {
                case AuthenticationMethod.Basic:
                    return new BasicCredentialEditor();

                case AuthenticationMethod.OldOauth:
                    return new BearerCredentialEditor();

                case AuthenticationMethod.APIKey:
                    return new ApiKeyCredentialEditor();

                case AuthenticationMethod.OAuthV1:
                    return new OauthV1CredentialEditor();

                case AuthenticationMethod.OauthV2:
                    return new OauthV2CrednetialEditor();
                default:
                    return null;
            }
        }

        /// <summary>
        /// The base URL box uses Suggest mode with a custom source, so each preset base URL is
        /// offered while typing.
        /// </summary>
        private void LoadPresetUrls()
        {
            var urlArray = new AutoCompleteStringCollection();

            foreach (var preset in OauthRequestTokenPropertyManager.Instance.TokenPropertyCollection)
            {
                urlArray.Add(preset.BaseUrl);
            }

            textBoxBaseUrl.AutoCompleteCustomSource = urlArray;
        }

        private void textBoxBaseUrl_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            // This runs on every keystroke, so the preset lookup below sees each intermediate URL.
            CurrentInstance.BaseUrl = textBoxBaseUrl.Text;
            SetDefaultAuthentication();
        }

        private void SetDefaultAuthentication()
        {
            // Only an exact, case-sensitive match with a preset's BaseUrl counts. When nothing
            // matches, the current authentication method stays as it is.
            var authSetting =
                OauthRequestTokenPropertyManager.Instance.TokenPropertyCollection.Find(
                    p => p.BaseUrl == CurrentInstance.BaseUrl);

            if (authSetting != null)
            {
                CurrentInstance.AuthenticationMethod = AuthenticationMethod.OAuthV1;
                // The item is updated directly, and the combo is set to match it.
                enumAuthMethod.CurrentEnumValue = CurrentInstance.AuthenticationMethod;
            }
        }

        private void textBoxResource_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            CurrentInstance.Resource = textBoxResource.Text;
        }

        private void SetPagingVisible()
        {
            // Pagination settings are shown only for Get and hidden for every other method.
            groupBox3.Visible = CurrentInstance.RestMethod == RestMethod.Get;
        }

        private void enumComboBoxRestMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            CurrentInstance.RestMethod = (RestMethod)enumComboBoxRestMethod.CurrentEnumValue;
            // The group's visibility is recalculated right away, so switching away from Get hides
            // the paging fields.
            SetPagingVisible();
        }

        private void enumComboBoxPagingPattern_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            CurrentInstance.PagingPattern = (RestPagingPattern)enumComboBoxPagingPattern.CurrentEnumValue;
        }

        private void enumAuthMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            CurrentInstance.AuthenticationMethod = (AuthenticationMethod)enumAuthMethod.CurrentEnumValue;
            // The credential panel is rebuilt, and the pagination group moves to follow the new
            // height of the authentication group.
            SetCredentialControl();
        }

        private void numericUpDownFirstPageOrItem_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            // Value is a decimal. The control's range, with Minimum 0 and Maximum int.MaxValue,
            // keeps the cast to int within range.
            CurrentInstance.StartPageOrItemNumber = (int)numericUpDownFirstPageOrItem.Value;
        }

        private void numericUpDownLastPageOrItem_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            // Per the label beside it, zero means pages or items are read until no data is
            // returned.
            CurrentInstance.EndPageOrItemNumber = (int)numericUpDownLastPageOrItem.Value;
        }

        private void comboBoxRepeatingNode_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            // This handler runs both on a value change and when the dropdown closes, so the same
            // path may be written twice.
            CurrentInstance.RepeatingNodePath = comboBoxRepeatingNode.Value;
        }

        #region Designer Generated Code

        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label6 = new System.Windows.Forms.Label();
            this.enumComboBoxRestMethod = new Selmerel.WindowsControls.EnumComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.textBoxBaseUrl = new System.Windows.Forms.TextBox();
            this.textBoxResource = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.panelAuth = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.enumAuthMethod = new Selmerel.WindowsControls.EnumComboBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.comboBoxRepeatingNode = new Selmerel.WindowsControls.RuleTreeCombo();
            this.label2 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.numericUpDownLastPageOrItem = new System.Windows.Forms.NumericUpDown();
            this.label11 = new System.Windows.Forms.Label();
            this.numericUpDownFirstPageOrItem = new System.Windows.Forms.NumericUpDown();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.enumComboBoxPagingPattern = new Selmerel.WindowsControls.EnumComboBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownLastPageOrItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFirstPageOrItem)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.SystemColors.Window;
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.enumComboBoxRestMethod);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.textBoxBaseUrl);
            this.groupBox1.Controls.Add(this.textBoxResource);
            this.groupBox1.Location = new System.Drawing.Point(5, 8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(678, 150);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "REST Request";
            // 
            // label6
            // 
            this.label6.AutoEllipsis = true;
            this.label6.BackColor = System.Drawing.SystemColors.Window;
            this.label6.Location = new System.Drawing.Point(11, 34);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(124, 17);
            this.label6.TabIndex = 17;
            this.label6.Text = "HTTP Method:";
            // 
            // enumComboBoxRestMethod
            // 
            this.enumComboBoxRestMethod.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.enumComboBoxRestMethod.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.enumComboBoxRestMethod.BackColor = System.Drawing.SystemColors.Window;
            this.enumComboBoxRestMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.enumComboBoxRestMethod.FormattingEnabled = true;
            this.enumComboBoxRestMethod.Location = new System.Drawing.Point(142, 31);
            this.enumComboBoxRestMethod.Name = "enumComboBoxRestMethod";
            this.enumComboBoxRestMethod.Size = new System.Drawing.Size(121, 21);
            this.enumComboBoxRestMethod.TabIndex = 18;
            this.enumComboBoxRestMethod.SelectedIndexChanged += new System.EventHandler(this.enumComboBoxRestMethod_SelectedIndexChanged);
            // 
            // label8
            // 
            this.label8.AutoEllipsis = true;
            this.label8.BackColor = System.Drawing.SystemColors.Window;
            this.label8.Location = new System.Drawing.Point(11, 97);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(125, 17);
            this.label8.TabIndex = 2;
            this.label8.Text = "Resource:";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.BackColor = System.Drawing.SystemColors.Window;
            this.label7.Location = new System.Drawing.Point(12, 63);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(50, 13);
            this.label7.TabIndex = 0;
            this.label7.Text = "Base Url:";
            // 
            // textBoxBaseUrl
            // 
            this.textBoxBaseUrl.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.textBoxBaseUrl.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.textBoxBaseUrl.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxBaseUrl.Location = new System.Drawing.Point(142, 60);
            this.textBoxBaseUrl.Name = "textBoxBaseUrl";
            this.textBoxBaseUrl.Size = new System.Drawing.Size(526, 20);
            this.textBoxBaseUrl.TabIndex = 1;
            this.textBoxBaseUrl.TextChanged += new System.EventHandler(this.textBoxBaseUrl_TextChanged);
            // 
            // textBoxResource
            // 
            this.textBoxResource.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxResource.Location = new System.Drawing.Point(142, 94);
            this.textBoxResource.Multiline = true;
            this.textBoxResource.Name = "textBoxResource";
            this.textBoxResource.Size = new System.Drawing.Size(527, 47);
            this.textBoxResource.TabIndex = 3;
            this.textBoxResource.TextChanged += new System.EventHandler(this.textBoxResource_TextChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.BackColor = System.Drawing.SystemColors.Window;
            this.groupBox2.Controls.Add(this.panelAuth);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.enumAuthMethod);
            this.groupBox2.Location = new System.Drawing.Point(5, 161);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(678, 244);
            this.groupBox2.TabIndex = 9;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Authentication";
            // 
            // panelAuth
            // 
            this.panelAuth.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panelAuth.BackColor = System.Drawing.SystemColors.Window;
            this.panelAuth.Location = new System.Drawing.Point(6, 46);
            this.panelAuth.Name = "panelAuth";
            this.panelAuth.Size = new System.Drawing.Size(663, 192);
            this.panelAuth.TabIndex = 21;
            // 
            // label1
            // 
            this.label1.AutoEllipsis = true;
            this.label1.BackColor = System.Drawing.SystemColors.Window;
            this.label1.Location = new System.Drawing.Point(11, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(124, 17);
            this.label1.TabIndex = 20;
            this.label1.Text = "Authentication:";
            // 
            // enumAuthMethod
            // 
            this.enumAuthMethod.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.enumAuthMethod.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.enumAuthMethod.BackColor = System.Drawing.SystemColors.Window;
            this.enumAuthMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.enumAuthMethod.FormattingEnabled = true;
            this.enumAuthMethod.Location = new System.Drawing.Point(142, 19);
            this.enumAuthMethod.Name = "enumAuthMethod";
            this.enumAuthMethod.Size = new System.Drawing.Size(121, 21);
            this.enumAuthMethod.TabIndex = 19;
            this.enumAuthMethod.SelectedIndexChanged += new System.EventHandler(this.enumAuthMethod_SelectedIndexChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.BackColor = System.Drawing.SystemColors.Window;
            this.groupBox3.Controls.Add(this.comboBoxRepeatingNode);
            this.groupBox3.Controls.Add(this.label2);
            this.groupBox3.Controls.Add(this.label13);
            this.groupBox3.Controls.Add(this.label12);
            this.groupBox3.Controls.Add(this.numericUpDownLastPageOrItem);
            this.groupBox3.Controls.Add(this.label11);
            this.groupBox3.Controls.Add(this.numericUpDownFirstPageOrItem);
            this.groupBox3.Controls.Add(this.label10);
            this.groupBox3.Controls.Add(this.label9);
            this.groupBox3.Controls.Add(this.enumComboBoxPagingPattern);
            this.groupBox3.Location = new System.Drawing.Point(5, 411);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(678, 189);
            this.groupBox3.TabIndex = 10;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Pagination";
            // 
            // comboBoxRepeatingNode
            // 
            this.comboBoxRepeatingNode.BackColor = System.Drawing.SystemColors.Window;
            this.comboBoxRepeatingNode.Location = new System.Drawing.Point(141, 123);
            this.comboBoxRepeatingNode.Name = "comboBoxRepeatingNode";
            this.comboBoxRepeatingNode.Size = new System.Drawing.Size(338, 21);
            this.comboBoxRepeatingNode.TabIndex = 24;
            this.comboBoxRepeatingNode.TreeImageList = null;
            // 
            // label2
            // 
            this.label2.AutoEllipsis = true;
            this.label2.BackColor = System.Drawing.SystemColors.Window;
            this.label2.Location = new System.Drawing.Point(12, 123);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(123, 21);
            this.label2.TabIndex = 23;
            this.label2.Text = "Repeating Item:";
            // 
            // label13
            // 
            this.label13.AutoEllipsis = true;
            this.label13.BackColor = System.Drawing.SystemColors.Window;
            this.label13.Location = new System.Drawing.Point(267, 26);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(401, 19);
            this.label13.TabIndex = 22;
            this.label13.Text = "(Use paging macros in resource text to enable page number substitution at runtime" +
    ")";
            // 
            // label12
            // 
            this.label12.AutoEllipsis = true;
            this.label12.BackColor = System.Drawing.SystemColors.Window;
            this.label12.Location = new System.Drawing.Point(267, 85);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(402, 20);
            this.label12.TabIndex = 21;
            this.label12.Text = "(Zero indicates read pages or items till no data is returned)";
            // 
            // numericUpDownLastPageOrItem
            // 
            this.numericUpDownLastPageOrItem.BackColor = System.Drawing.SystemColors.Window;
            this.numericUpDownLastPageOrItem.Location = new System.Drawing.Point(142, 85);
            this.numericUpDownLastPageOrItem.Name = "numericUpDownLastPageOrItem";
            this.numericUpDownLastPageOrItem.Size = new System.Drawing.Size(120, 20);
            this.numericUpDownLastPageOrItem.TabIndex = 20;
            // 
            // label11
            // 
            this.label11.AutoEllipsis = true;
            this.label11.BackColor = System.Drawing.SystemColors.Window;
            this.label11.Location = new System.Drawing.Point(11, 88);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(125, 17);
            this.label11.TabIndex = 19;
            this.label11.Text = "Last:";
            // 
            // numericUpDownFirstPageOrItem
            // 
            this.numericUpDownFirstPageOrItem.BackColor = System.Drawing.SystemColors.Window;
            this.numericUpDownFirstPageOrItem.Location = new System.Drawing.Point(141, 56);
            this.numericUpDownFirstPageOrItem.Name = "numericUpDownFirstPageOrItem";
            this.numericUpDownFirstPageOrItem.Size = new System.Drawing.Size(122, 20);
            this.numericUpDownFirstPageOrItem.TabIndex = 18;
            // 
            // label10
            // 
            this.label10.AutoEllipsis = true;
            this.label10.BackColor = System.Drawing.SystemColors.Window;
            this.label10.Location = new System.Drawing.Point(11, 59);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(124, 17);
            this.label10.TabIndex = 17;
            this.label10.Text = "First:";
            // 
            // label9
            // 
            this.label9.AutoEllipsis = true;
            this.label9.BackColor = System.Drawing.SystemColors.Window;
            this.label9.Location = new System.Drawing.Point(11, 26);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(124, 17);
            this.label9.TabIndex = 15;
            this.label9.Text = "Pagination Pattern:";
            // 
            // enumComboBoxPagingPattern
            // 
            this.enumComboBoxPagingPattern.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.enumComboBoxPagingPattern.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.enumComboBoxPagingPattern.BackColor = System.Drawing.SystemColors.Window;
            this.enumComboBoxPagingPattern.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.enumComboBoxPagingPattern.FormattingEnabled = true;
            this.enumComboBoxPagingPattern.Location = new System.Drawing.Point(141, 24);
            this.enumComboBoxPagingPattern.Name = "enumComboBoxPagingPattern";
            this.enumComboBoxPagingPattern.Size = new System.Drawing.Size(121, 21);
            this.enumComboBoxPagingPattern.TabIndex = 16;
            // 
            // RestSourceEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "RestSourceEditor";
            this.Size = new System.Drawing.Size(691, 633);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownLastPageOrItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFirstPageOrItem)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        #region Localization

        protected override void LocalizeStrings()
        {
            // The base texts are applied first, then each caption listed here is replaced with its
            // localized resource string.
            base.LocalizeStrings();
            groupBox1.Text = Selmerel.Localization.Localizable.Controls.RestSourceEditor_groupBox1_Text;
            label6.Text = Selmerel.Localization.Localizable.Controls.RestSourceEditor_label6_Text;
            label8.Text = Selmerel.Localization.Localizable.Controls.RestSourceEditor_label8_Text;
            label7.Text = Selmerel.Localization.Localizable.Controls.RestSourceEditor_label7_Text;
            groupBox2.Text = Selmerel.Localization.Localizable.Controls.RestSourceEditor_groupBox2_Text;
            label1.Text = Selmerel.Localization.Localizable.Controls.RestSourceEditor_label1_Text;
            groupBox3.Text = Selmerel.Localization.Localizable.Controls.RestSourceEditor_groupBox3_Text;
            label12.Text = Selmerel.Localization.Localizable.Controls.RestSourceEditor_label12_Text;
            label11.Text = Selmerel.Localization.Localizable.Controls.RestSourceEditor_label11_Text;
            label10.Text = Selmerel.Localization.Localizable.Controls.RestSourceEditor_label10_Text;
            label9.Text = Selmerel.Localization.Localizable.Controls.RestSourceEditor_label9_Text;
            label2.Text = Selmerel.Localization.Localizable.Controls.RestSourceEditor_label2_Text;
        }

        #endregion
    }
}
