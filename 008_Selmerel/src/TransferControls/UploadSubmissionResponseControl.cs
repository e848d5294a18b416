/*
 * Edits an upload-submission-response flow action through connection fields, a response file path
 * and an acknowledgement choice. Each widget's change handler writes straight into Action, and
 * RefreshView copies Action back into the widgets. A recent-connections combo is filled from the
 * user's stored list under MruTagName. Picking an entry copies its URL and credentials into Action
 * and then refreshes the view. _Suspended is raised while the combo is rebuilt, so selection
 * events fired by the refill do not write to Action.
 */
using Selmerel.Core;
using Selmerel.DataModel;
using System;
using Selmerel.Transfer;
using System.Windows;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
	public class UploadSubmissionResponseControl : FlowActionControlBase
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TextBox textBoxPassword;
		private System.Windows.Forms.TextBox textBoxUserName;
		private System.Windows.Forms.TextBox textBoxApiUrl;
		private System.Windows.Forms.Label lblPassword;
		private System.Windows.Forms.Label lblUserName;
		private System.Windows.Forms.Label lblApiUrl;
		private System.Windows.Forms.Label labelFilePath;
		private Selmerel.WindowsControls.SplitButton splitButton;
		protected Selmerel.WindowsControls.FilePathTextBoxAndButtonControl fileTextBoxAndButtonResponseFile;
		private System.Windows.Forms.RadioButton radioButtonTechnical;
		private System.Windows.Forms.Label labelTA;
		private System.Windows.Forms.Label labelFA;
		private System.Windows.Forms.RadioButton radioButtonFunctional;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.RadioButton radioButtonSubmissionResponse;
		private System.Windows.Forms.ComboBox comboBoxRecent;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Panel panel1;

		/// <summary>
		/// Casts the base action with 'as', so it yields null when the base action is not this
		/// interface type; every handler and RefreshView read through it.
		/// </summary>
		public IFlowItemDataUploadSubmissionResponse Action
		{
			get { return base.Action as IFlowItemDataUploadSubmissionResponse; }
			set { base.Action = value; }
		}

		public UploadSubmissionResponseControl()
		{
			InitializeComponent();

			// Handlers are attached only after InitializeComponent has created the controls.
			textBoxApiUrl.TextChanged += TextBoxApiUrl_TextChanged;
			textBoxPassword.TextChanged += TextBoxPassword_TextChanged;
			textBoxUserName.TextChanged += TextBoxUserName_TextChanged;
			fileTextBoxAndButtonResponseFile.FilePathChanged += FileTextBoxAndButtonResponseFile_FilePathChanged;
			radioButtonTechnical.CheckedChanged += RadioButtonTechnical_CheckedChanged;
            radioButtonFunctional.CheckedChanged += RadioButtonFunctional_CheckedChanged;
			radioButtonSubmissionResponse.CheckedChanged += RadioButtonSubmissionResponse_CheckedChanged;
			comboBoxRecent.SelectedIndexChanged += ComboBoxRecent_SelectedIndexChanged;
			// Fills the combo under the default tag; setting MruTagName later fills it again.
			FillRecentCombo();
		}

		protected override void RefreshView()
		{
			// Assigning Text raises TextChanged, which writes the same value back into Action.
			textBoxApiUrl.Text = Action.ApiUrl;
			textBoxUserName.Text = Action.UserName;
			textBoxPassword.Text = Action.Password;
			fileTextBoxAndButtonResponseFile.FilePath = new Core.FilePath(Action.FilePath, true);
            radioButtonTechnical.Checked = Action.IsTechnicalAcknowledgement;
            radioButtonFunctional.Checked = Action.IsFunctionalAcknowledgement;
            // The third button is checked only when neither acknowledgement flag is set.
            radioButtonSubmissionResponse.Checked = !Action.IsTechnicalAcknowledgement && !Action.IsFunctionalAcknowledgement;
        }

		private string _MruTagName = Localization.Localizable.Strings.WebPortalConnection;

		public string MruTagName
		{
			get
			{
				return _MruTagName;
			}
			set
			{
				_MruTagName = value;
				// A new tag means a different stored list, so the combo is rebuilt at once.
				FillRecentCombo();
			}
		}

		private void FillRecentCombo()
		{
			_Suspended = true;

			comboBoxRecent.Items.Clear();
			// Each stored entry's Name holds XML that is converted to a WebPortalInfo. Entries
			// that fail to convert are left out of the list.
			foreach (var item in JaldaLinContext.UserContext.GetListForDisplay(MruTagName))
			{
				try
				{
					var mruItem = (WebPortalInfo)XmlConverter.XmlToClassObject(item.Name, typeof(WebPortalInfo));
					comboBoxRecent.Items.Add(mruItem);
				}
				catch
				{
				}
			}

			// The combo shows each WebPortalInfo through its DisplayText property.
			comboBoxRecent.DisplayMember = "DisplayText";
			_Suspended = false;

		}

		private void ComboBoxRecent_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Ignores selections raised while FillRecentCombo is clearing and refilling the items.
			if (_Suspended)
				return;

			if (comboBoxRecent.SelectedItem is WebPortalInfo)
			{
				var webPortalInfo = comboBoxRecent.SelectedItem as WebPortalInfo;
				Action.ApiUrl = webPortalInfo.Url;
				Action.UserName = webPortalInfo.UserName;
				Action.Password = webPortalInfo.Password;
				// Pushes the copied connection values into the text boxes. The file path and
				// acknowledgement choice are reloaded from Action unchanged.
				RefreshView();
			}
		}
		private void FileTextBoxAndButtonResponseFile_FilePathChanged(object sender, EventArgs e)
		{
			Action.FilePath = fileTextBoxAndButtonResponseFile.FilePath.Path;
		}

		private void TextBoxUserName_TextChanged(object sender, EventArgs e)
		{
			Action.UserName = textBoxUserName.Text;
		}

		private void TextBoxPassword_TextChanged(object sender, EventArgs e)
		{
			Action.Password = textBoxPassword.Text;
		}

		private void TextBoxApiUrl_TextChanged(object sender, EventArgs e)
		{
			Action.ApiUrl = textBoxApiUrl.Text;
		}

		private void RadioButtonFunctional_CheckedChanged(object sender, EventArgs e)
		{
			// Writes the button's own state, so unchecking it also clears the flag.
			Action.IsFunctionalAcknowledgement = radioButtonFunctional.Checked;
        }

		private void RadioButtonTechnical_CheckedChanged(object sender, EventArgs e)
		{
			Action.IsTechnicalAcknowledgement = radioButtonTechnical.Checked;
        }

		/// <summary>
		/// Runs on both checking and unchecking and clears both flags either way. The other
		/// buttons' handlers then set their own flag.
		/// </summary>
		private void RadioButtonSubmissionResponse_CheckedChanged(object sender, EventArgs e)
		{
			Action.IsTechnicalAcknowledgement = false;
			Action.IsFunctionalAcknowledgement = false;
		}

		protected override void LocalizeStrings()
		{
            // Replaces the designer's fixed label texts with localized ones.
            base.LocalizeStrings();
            label2.Text = Localization.Localizable.Controls.labelRecent;
            label1.Text = Localization.Localizable.Controls.SubmissionResponse;
            labelFA.Text = Localization.Localizable.Controls.FunctionalAcknowledgemen;
            labelTA.Text = Localization.Localizable.Controls.TechnicalAcknowledgement;
            labelFilePath.Text = Localization.Localizable.Controls.FilePathOrDirectoryWithFilter_label1_Text;
            lblApiUrl.Text = Localization.Localizable.Controls.labelAPIURL;
            lblUserName.Text = Localization.Localizable.Controls.UserName;
            lblPassword.Text = Localization.Localizable.Controls.Password;
        }

		protected override void Dispose(bool disposing)
		{
			// The container holds the split button, which was created with it.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.textBoxPassword = new System.Windows.Forms.TextBox();
			this.textBoxUserName = new System.Windows.Forms.TextBox();
			this.textBoxApiUrl = new System.Windows.Forms.TextBox();
			this.lblPassword = new System.Windows.Forms.Label();
			this.lblUserName = new System.Windows.Forms.Label();
			this.lblApiUrl = new System.Windows.Forms.Label();
			this.labelFilePath = new System.Windows.Forms.Label();
			this.splitButton = new Selmerel.WindowsControls.SplitButton(this.components);
			this.fileTextBoxAndButtonResponseFile = new Selmerel.WindowsControls.FilePathTextBoxAndButtonControl();
			this.radioButtonTechnical = new System.Windows.Forms.RadioButton();
			this.labelTA = new System.Windows.Forms.Label();
			this.labelFA = new System.Windows.Forms.Label();
			this.radioButtonFunctional = new System.Windows.Forms.RadioButton();
			this.label1 = new System.Windows.Forms.Label();
			this.radioButtonSubmissionResponse = new System.Windows.Forms.RadioButton();
			this.comboBoxRecent = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.fileTextBoxAndButtonResponseFile.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// textBoxPassword
			// 
			this.textBoxPassword.Location = new System.Drawing.Point(128, 112);
			this.textBoxPassword.Name = "textBoxPassword";
			this.textBoxPassword.PasswordChar = '*';
			this.textBoxPassword.Size = new System.Drawing.Size(426, 20);
			this.textBoxPassword.TabIndex = 14;
			// 
			// textBoxUserName
			// 
			this.textBoxUserName.Location = new System.Drawing.Point(128, 86);
			this.textBoxUserName.Name = "textBoxUserName";
			this.textBoxUserName.Size = new System.Drawing.Size(426, 20);
			this.textBoxUserName.TabIndex = 13;
			// 
			// textBoxApiUrl
			// 
			this.textBoxApiUrl.Location = new System.Drawing.Point(128, 60);
			this.textBoxApiUrl.Name = "textBoxApiUrl";
			this.textBoxApiUrl.Size = new System.Drawing.Size(426, 20);
			this.textBoxApiUrl.TabIndex = 12;
			// 
			// lblPassword
			// 
			this.lblPassword.AutoEllipsis = true;
			this.lblPassword.Location = new System.Drawing.Point(28, 119);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new System.Drawing.Size(94, 17);
			this.lblPassword.TabIndex = 11;
			this.lblPassword.Text = "Password:";
			// 
			// lblUserName
			// 
			this.lblUserName.AutoEllipsis = true;
			this.lblUserName.Location = new System.Drawing.Point(29, 93);
			this.lblUserName.Name = "lblUserName";
			this.lblUserName.Size = new System.Drawing.Size(93, 17);
			this.lblUserName.TabIndex = 10;
			this.lblUserName.Text = "User Name:";
			// 
			// lblApiUrl
			// 
			this.lblApiUrl.AutoEllipsis = true;
			this.lblApiUrl.Location = new System.Drawing.Point(29, 67);
			this.lblApiUrl.Name = "lblApiUrl";
			this.lblApiUrl.Size = new System.Drawing.Size(93, 17);
			this.lblApiUrl.TabIndex = 9;
			this.lblApiUrl.Text = "Api Url:";
			// 
			// labelFilePath
			// 
			this.labelFilePath.AutoEllipsis = true;
			this.labelFilePath.Location = new System.Drawing.Point(29, 139);
			this.labelFilePath.Name = "labelFilePath";
			this.labelFilePath.Size = new System.Drawing.Size(93, 17);
			this.labelFilePath.TabIndex = 0;
			this.labelFilePath.Text = "File Path";
			// 
			// splitButton
			// 
			this.splitButton.AllowSkinning = true;
			this.splitButton.ApplyControlFormatting = false;
			this.splitButton.AutoScroll = true;
			this.splitButton.BackColor = System.Drawing.SystemColors.Window;
			this.splitButton.Location = new System.Drawing.Point(299, 0);
			this.splitButton.Margin = new System.Windows.Forms.Padding(4);
			this.splitButton.Name = "splitButton";
			this.splitButton.Size = new System.Drawing.Size(36, 20);
			this.splitButton.TabIndex = 0;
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
			this.fileTextBoxAndButtonResponseFile.DesignerContext = null;
			this.fileTextBoxAndButtonResponseFile.FileContext = null;
			this.fileTextBoxAndButtonResponseFile.FileTypes = Selmerel.Core.FileTypes.Xml;
			this.fileTextBoxAndButtonResponseFile.FileUsage = Selmerel.Core.FileUsage.Read;
			this.fileTextBoxAndButtonResponseFile.IsDirectory = false;
			this.fileTextBoxAndButtonResponseFile.Location = new System.Drawing.Point(128, 139);
			this.fileTextBoxAndButtonResponseFile.Margin = new System.Windows.Forms.Padding(4);
			this.fileTextBoxAndButtonResponseFile.Name = "fileTextBoxAndButtonResponseFile";
			this.fileTextBoxAndButtonResponseFile.Size = new System.Drawing.Size(425, 55);
			this.fileTextBoxAndButtonResponseFile.TabIndex = 8;
			// 
			// radioButtonTechnical
			// 
			this.radioButtonTechnical.AutoSize = true;
			this.radioButtonTechnical.Location = new System.Drawing.Point(180, 211);
			this.radioButtonTechnical.Name = "radioButtonTechnical";
			this.radioButtonTechnical.Size = new System.Drawing.Size(14, 13);
			this.radioButtonTechnical.TabIndex = 16;
			this.radioButtonTechnical.TabStop = true;
			this.radioButtonTechnical.UseVisualStyleBackColor = true;
			// 
			// labelTA
			// 
			this.labelTA.AutoEllipsis = true;
			this.labelTA.Location = new System.Drawing.Point(29, 211);
			this.labelTA.Name = "labelTA";
			this.labelTA.Size = new System.Drawing.Size(145, 17);
			this.labelTA.TabIndex = 17;
			this.labelTA.Text = "Technical Acknowledgement";
			// 
			// labelFA
			// 
			this.labelFA.AutoEllipsis = true;
			this.labelFA.Location = new System.Drawing.Point(225, 211);
			this.labelFA.Name = "labelFA";
			this.labelFA.Size = new System.Drawing.Size(150, 17);
			this.labelFA.TabIndex = 19;
			this.labelFA.Text = "Functional Acknowledgement";
			// 
			// radioButtonFunctional
			// 
			this.radioButtonFunctional.AutoSize = true;
			this.radioButtonFunctional.Location = new System.Drawing.Point(376, 211);
			this.radioButtonFunctional.Name = "radioButtonFunctional";
			this.radioButtonFunctional.Size = new System.Drawing.Size(14, 13);
			this.radioButtonFunctional.TabIndex = 18;
			this.radioButtonFunctional.TabStop = true;
			this.radioButtonFunctional.UseVisualStyleBackColor = true;
			// 
			// label1
			// 
			this.label1.AutoEllipsis = true;
			this.label1.Location = new System.Drawing.Point(424, 211);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(182, 17);
			this.label1.TabIndex = 20;
			this.label1.Text = "Submission Response";
			// 
			// radioButtonSubmissionResponse
			// 
			this.radioButtonSubmissionResponse.AutoSize = true;
			this.radioButtonSubmissionResponse.Location = new System.Drawing.Point(541, 211);
			this.radioButtonSubmissionResponse.Name = "radioButtonSubmissionResponse";
			this.radioButtonSubmissionResponse.Size = new System.Drawing.Size(14, 13);
			this.radioButtonSubmissionResponse.TabIndex = 21;
			this.radioButtonSubmissionResponse.TabStop = true;
			this.radioButtonSubmissionResponse.UseVisualStyleBackColor = true;
			// 
			// comboBoxRecent
			// 
			this.comboBoxRecent.BackColor = System.Drawing.SystemColors.Window;
			this.comboBoxRecent.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxRecent.FormattingEnabled = true;
			this.comboBoxRecent.Location = new System.Drawing.Point(128, 16);
			this.comboBoxRecent.Name = "comboBoxRecent";
			this.comboBoxRecent.Size = new System.Drawing.Size(426, 21);
			this.comboBoxRecent.TabIndex = 33;
			// 
			// label2
			// 
			this.label2.AutoEllipsis = true;
			this.label2.BackColor = System.Drawing.SystemColors.Window;
			this.label2.Location = new System.Drawing.Point(28, 19);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(94, 17);
			this.label2.TabIndex = 32;
			this.label2.Text = "Recent:";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.comboBoxRecent);
			this.panel1.Controls.Add(this.label2);
			this.panel1.Controls.Add(this.radioButtonSubmissionResponse);
			this.panel1.Controls.Add(this.label1);
			this.panel1.Controls.Add(this.labelFA);
			this.panel1.Controls.Add(this.radioButtonFunctional);
			this.panel1.Controls.Add(this.labelTA);
			this.panel1.Controls.Add(this.radioButtonTechnical);
			this.panel1.Controls.Add(this.textBoxPassword);
			this.panel1.Controls.Add(this.textBoxUserName);
			this.panel1.Controls.Add(this.textBoxApiUrl);
			this.panel1.Controls.Add(this.lblPassword);
			this.panel1.Controls.Add(this.lblUserName);
			this.panel1.Controls.Add(this.lblApiUrl);
			this.panel1.Controls.Add(this.fileTextBoxAndButtonResponseFile);
			this.panel1.Controls.Add(this.labelFilePath);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(683, 278);
			this.panel1.TabIndex = 34;
			// 
			// UploadSubmissionResponseControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panel1);
			this.Margin = new System.Windows.Forms.Padding(4);
			this.Name = "UploadSubmissionResponseControl";
			this.Size = new System.Drawing.Size(683, 278);
			this.fileTextBoxAndButtonResponseFile.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
		}

	
        /// <summary>
        /// Base for commands bound to one instance of this control.
        /// </summary>
        internal abstract class UploadSubmissionResponseControlCommands : Selmerel.IDE.CommandBase
        {
            /// <summary>
            /// Leaves Category, Name and the control reference unset.
            /// </summary>
            public UploadSubmissionResponseControlCommands()
            {
            }
            public UploadSubmissionResponseControlCommands(UploadSubmissionResponseControl control)
            {
                Category = "UploadSubmissionResponse";
                UploadSubmissionResponseControl = control;
                // Uses the runtime type name, so each concrete subclass gets its own command name.
                Name = this.GetType().Name;
            }

            public UploadSubmissionResponseControl UploadSubmissionResponseControl { get; set; }
        }

    }
}
