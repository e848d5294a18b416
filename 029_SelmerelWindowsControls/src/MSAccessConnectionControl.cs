/*
 * Edits the MS Access connection settings of an assigned DatabaseInfo: file path, password, and
 * the workgroup and exclusive flags. The control works on the caller's object directly, with no
 * copy and no OK step. RefreshView copies DbInfo into the controls while
 * _IsChangingProgrammatically is raised, so the change handlers skip writing back. The same flag
 * guards the checkbox handlers when one clears the other. File path changes and password focus
 * loss raise DatabaseSelected for listeners.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
	public class MSAccessConnectionControl : BaseUserControl , IConnectionDbControl
	{
		private DatabaseInfo _DbInfo;
		private bool _IsChangingProgrammatically;

		public MSAccessConnectionControl()
		{
			this.ProviderType = DataProviderType.MSAccess;

			// This call is required by the Windows Form Designer.
			InitializeComponent();

            // Subscribed after InitializeComponent, since the child control is created there.
            filePathTextBoxAndButtonWithCloudControl.FilePathChanged += this.filePathTextBoxAndButtonWithCloudControl_FilePathChanged;

            filePathTextBoxAndButtonWithCloudControl.SetWidth = 280;

            // Moves the child 3 pixels left and widens it by 2 relative to its designer bounds;
            // for example, X 7 and width 435 become X 4 and width 437.
            filePathTextBoxAndButtonWithCloudControl.Bounds = new System.Drawing.Rectangle(filePathTextBoxAndButtonWithCloudControl.Bounds.X - 3,
                                                        filePathTextBoxAndButtonWithCloudControl.Bounds.Y,
                                                        filePathTextBoxAndButtonWithCloudControl.Bounds.Width + 2,
                                                        filePathTextBoxAndButtonWithCloudControl.Bounds.Height);

            filePathTextBoxAndButtonWithCloudControl.groupBoxFilePath.Width = 435;
            filePathTextBoxAndButtonWithCloudControl.fileTextBoxControl.Width = 420;
            filePathTextBoxAndButtonWithCloudControl.fileTextBoxControl.filePathTextboxAndButton.Width = 270;



        }

		#region Public Properties

		public DesignerContext _DesignerContext;
		public DesignerContext DesignerContext
		{
			get { return this._DesignerContext; }
			set
			{
				this._DesignerContext = value;
				// Forwards the context to the file-path child so both use the same one.
				this.filePathTextBoxAndButtonWithCloudControl.DesignerContext = this.DesignerContext;
			}
		}

		public DataProviderType ProviderType { get; set;}

		/// <summary>
		/// Hidden from the property grid and from designer serialization, so the designer never
		/// writes a DbInfo into InitializeComponent.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DatabaseInfo DbInfo
		{
			get { return this._DbInfo; }
			set
			{
				// Keeps the caller's object itself, so every later edit in this control changes it
				// directly.
				this._DbInfo = value;
				this.RefreshView();
			}
		}

		#endregion

		#region IConnectionDbControl Members

		/// <summary>
		/// DatabaseSelected carries the valid flag given to the one-argument raise method;
		/// DatabaseModified is raised only by the parameterless raise method, always as valid.
		/// </summary>
		public event ConnectionControlEventHandler DatabaseSelected;
		public event ConnectionControlEventHandler DatabaseModified;

		/// <summary>
		/// None of these three options applies to this control: the setters ignore the value and
		/// the getters return false.
		/// </summary>
		public bool ShowAdditionalInfo
		{
			set { }
			get { return false; }
		}

		public bool ShowSchema
		{
			set { }
			get { return false; }
		}

		public bool AskForDatabaseName
		{
			set { }
			get { return false; }
		}

		#endregion

		private void RefreshView()
		{
			// Set first so that the handlers fired by the assignments below neither write into
			// DbInfo nor raise DatabaseSelected.
			_IsChangingProgrammatically = true;

            // With no DbInfo the controls are reset to empty defaults; the change handlers ignore
            // user edits until a DbInfo is assigned.
            if (DbInfo != null)
            {

                filePathTextBoxAndButtonWithCloudControl.FilePath = this.DbInfo.FilePathResolved;
                this.textBoxPwd.Text = this.DbInfo.Password;

                this.checkBoxExclusive.Checked = this.DbInfo.IsAccessExclusive;
                this.checkBoxWorkgroup.Checked = this.DbInfo.IsAccessWorkgroup;
            }
            else
            {
                // First time
                filePathTextBoxAndButtonWithCloudControl.FilePath = new FilePath();
                this.textBoxPwd.Text = string.Empty;
                this.checkBoxExclusive.Checked = false;
                this.checkBoxWorkgroup.Checked = false;
            }
            

            

            

			_IsChangingProgrammatically = false;
		}

        private void filePathTextBoxAndButtonWithCloudControl_FilePathChanged(object sender, EventArgs e)
        {
            // Ignores changes made during a refresh and any made while no DbInfo is set.
            if (_IsChangingProgrammatically || _DbInfo == null) return;

            _DbInfo.FilePathResolved = filePathTextBoxAndButtonWithCloudControl.FilePath;

            // Always reports the info as valid; the path is not checked here.
            this.RaiseDatabaseInfoChangedEvent(true);
        }

        /// <summary>
        /// Builds new args on each call, and only when a handler is attached; the args carry the
        /// current _DbInfo, which can be null.
        /// </summary>
        private void RaiseDatabaseInfoChangedEvent(bool isInfoValid)
		{
			if (this.DatabaseSelected != null)
			{
				DatabaseInfoEventArgs eventArgs = new DatabaseInfoEventArgs(isInfoValid);
				eventArgs.DataBaseInfo = this._DbInfo;
				this.DatabaseSelected(eventArgs);
			}
		}

		private void RaiseDatabaseInfoChangedEvent()
		{
			if (this.DatabaseModified != null)
			{
				DatabaseInfoEventArgs eventArgs = new DatabaseInfoEventArgs(true);
				eventArgs.DataBaseInfo = this._DbInfo;
				this.DatabaseModified(eventArgs);
			}
		}

		private void textBoxPwd_TextChanged(object sender, System.EventArgs e)
		{
			if(this._IsChangingProgrammatically == true || this.DbInfo == null) return;
			// Stores each keystroke in DbInfo without raising an event; listeners are told on
			// LostFocus instead.
			this.DbInfo.Password = this.textBoxPwd.Text;
		}

		private void textBoxPwd_LostFocus(object sender, System.EventArgs e)
		{
			// Neither the flag nor a DbInfo check guards this, so it fires on every focus loss,
			// even when no DbInfo is set.
			this.RaiseDatabaseInfoChangedEvent(true);
		}

		private void checkBoxWorkgroup_CheckedChanged(object sender, System.EventArgs e)
		{
			if(this._IsChangingProgrammatically == true || this.DbInfo == null) return;

			// Workgroup and exclusive stay mutually exclusive. Checking workgroup clears exclusive
			// in both the checkbox and DbInfo, with the flag raised so the exclusive handler
			// returns at once. Unchecking workgroup leaves exclusive as it is.
			this.DbInfo.IsAccessWorkgroup = this.checkBoxWorkgroup.Checked;
			if(this.DbInfo.IsAccessWorkgroup == true)
			{
				this._IsChangingProgrammatically = true;
				this.checkBoxExclusive.Checked = false;
				this.DbInfo.IsAccessExclusive = false;
				this._IsChangingProgrammatically = false;
			}
		}

		private void checkBoxExclusive_CheckedChanged(object sender, System.EventArgs e)
		{
			if(this._IsChangingProgrammatically == true || this.DbInfo == null) return;

			// Mirrors the workgroup handler: if workgroup is checked and the user checks
			// exclusive, IsAccessExclusive ends true and IsAccessWorkgroup false.
			this.DbInfo.IsAccessExclusive = this.checkBoxExclusive.Checked;
			if(this.DbInfo.IsAccessExclusive == true)
			{
				this._IsChangingProgrammatically = true;
				this.checkBoxWorkgroup.Checked = false;
				this.DbInfo.IsAccessWorkgroup = false;
				this._IsChangingProgrammatically = false;
			}
		}
		
		private void buttonTestConnection_Click(object sender, System.EventArgs e)
		{
            // The tester gets DbInfo itself, not a copy, and ShowDialog blocks until it closes.
            var formDataSourceTester = new DataSourceTesterForm { DatabaseInfo = DbInfo };                                    
            formDataSourceTester.ShowDialog(this);
        }

		private void buttonLoadXML_Click(object sender, System.EventArgs e)
		{
		}

        #region StringLocalizer

		protected override void LocalizeStrings()
		{
			// Base strings are set first, so the texts assigned here replace any the base sets on
			// the same controls.
			base.LocalizeStrings();
            
			this.label3.Text = Localizable.Controls.MSAccessConnectionControl_label3_Text;
			this.checkBoxWorkgroup.Text = Localizable.Controls.MSAccessConnectionControl_checkBoxWorkgroup_Text;
			this.checkBoxExclusive.Text = Localizable.Controls.MSAccessConnectionControl_checkBoxExclusive_Text;
            this.filePathTextBoxAndButtonWithCloudControl.FilePathLabelText = Localizable.Controls.MSAccessConnectionControl_fileTextBoxAndButton_FilePathLabelText;
			this.buttonLoadXML.Text = Localizable.Controls.MSAccessConnectionControl_buttonLoadXML_Text;
			this.buttonTestConnection.Text = Localizable.Controls.MSAccessConnectionControl_buttonTestConnection_Text;
			this.label3.Text = Localizable.Controls.MSAccessConnectionControl_label3_Text;
			this.checkBoxWorkgroup.Text = Localizable.Controls.MSAccessConnectionControl_checkBoxWorkgroup_Text;
			this.checkBoxExclusive.Text = Localizable.Controls.MSAccessConnectionControl_checkBoxExclusive_Text;
		}

		#endregion

		#region Component Designer generated code

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox textBoxPwd;
		private System.Windows.Forms.CheckBox checkBoxWorkgroup;
		private System.Windows.Forms.CheckBox checkBoxExclusive;
		private System.Windows.Forms.GroupBox groupBox;
		public System.Windows.Forms.Button buttonTestConnection;
        private System.Windows.Forms.Button buttonLoadXML;
        private FilePathTextBoxAndButtonWithCloudControl filePathTextBoxAndButtonWithCloudControl;

        #endregion

        /// <summary>
        /// Places every child control in one group box that fills this control; the password box
        /// masks input with '*', and the Load XML button starts hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxPwd = new System.Windows.Forms.TextBox();
            this.checkBoxWorkgroup = new System.Windows.Forms.CheckBox();
            this.checkBoxExclusive = new System.Windows.Forms.CheckBox();
            this.groupBox = new System.Windows.Forms.GroupBox();
            this.filePathTextBoxAndButtonWithCloudControl = new Selmerel.WindowsControls.FilePathTextBoxAndButtonWithCloudControl();
            this.buttonLoadXML = new System.Windows.Forms.Button();
            this.buttonTestConnection = new System.Windows.Forms.Button();
            this.groupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.SystemColors.Window;
            this.label3.Location = new System.Drawing.Point(6, 92);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(81, 17);
            this.label3.TabIndex = 1;
            this.label3.Text = "Password:";
            // 
            // textBoxPwd
            // 
            this.textBoxPwd.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxPwd.Location = new System.Drawing.Point(147, 92);
            this.textBoxPwd.Name = "textBoxPwd";
            this.textBoxPwd.PasswordChar = '*';
            this.textBoxPwd.Size = new System.Drawing.Size(106, 20);
            this.textBoxPwd.TabIndex = 2;
            this.textBoxPwd.TextChanged += new System.EventHandler(this.textBoxPwd_TextChanged);
            this.textBoxPwd.LostFocus += new System.EventHandler(this.textBoxPwd_LostFocus);
            // 
            // checkBoxWorkgroup
            // 
            this.checkBoxWorkgroup.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxWorkgroup.Location = new System.Drawing.Point(147, 117);
            this.checkBoxWorkgroup.Name = "checkBoxWorkgroup";
            this.checkBoxWorkgroup.Size = new System.Drawing.Size(105, 21);
            this.checkBoxWorkgroup.TabIndex = 3;
            this.checkBoxWorkgroup.Text = "Workgroup";
            this.checkBoxWorkgroup.UseVisualStyleBackColor = false;
            this.checkBoxWorkgroup.CheckedChanged += new System.EventHandler(this.checkBoxWorkgroup_CheckedChanged);
            // 
            // checkBoxExclusive
            // 
            this.checkBoxExclusive.AutoSize = true;
            this.checkBoxExclusive.Location = new System.Drawing.Point(147, 140);
            this.checkBoxExclusive.Name = "checkBoxExclusive";
            this.checkBoxExclusive.Size = new System.Drawing.Size(71, 17);
            this.checkBoxExclusive.TabIndex = 5;
            this.checkBoxExclusive.Text = "Exclusive";
            this.checkBoxExclusive.UseVisualStyleBackColor = true;
            this.checkBoxExclusive.CheckedChanged += new System.EventHandler(this.checkBoxExclusive_CheckedChanged);
            // 
            // groupBox
            // 
            this.groupBox.BackColor = System.Drawing.SystemColors.Window;
            this.groupBox.Controls.Add(this.filePathTextBoxAndButtonWithCloudControl);
            this.groupBox.Controls.Add(this.buttonLoadXML);
            this.groupBox.Controls.Add(this.buttonTestConnection);
            this.groupBox.Controls.Add(this.textBoxPwd);
            this.groupBox.Controls.Add(this.checkBoxWorkgroup);
            this.groupBox.Controls.Add(this.checkBoxExclusive);
            this.groupBox.Controls.Add(this.label3);
            this.groupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox.Location = new System.Drawing.Point(0, 0);
            this.groupBox.Name = "groupBox";
            this.groupBox.Size = new System.Drawing.Size(448, 255);
            this.groupBox.TabIndex = 12;
            this.groupBox.TabStop = false;
            // 
            // filePathTextBoxAndButtonWithCloudControl
            // 
            this.filePathTextBoxAndButtonWithCloudControl.AllowFileEdit = true;
            this.filePathTextBoxAndButtonWithCloudControl.AllowSkinning = true;
            this.filePathTextBoxAndButtonWithCloudControl.ApplyControlFormatting = false;
            this.filePathTextBoxAndButtonWithCloudControl.BackColor = System.Drawing.SystemColors.Window;
            this.filePathTextBoxAndButtonWithCloudControl.Description = "File Location";
            this.filePathTextBoxAndButtonWithCloudControl.DesignerContext = null;
            this.filePathTextBoxAndButtonWithCloudControl.DirectoryDefaultTag = "GeneralDirectory";
            this.filePathTextBoxAndButtonWithCloudControl.FileContext = null;
            this.filePathTextBoxAndButtonWithCloudControl.FilePathLabelText = "File Path:";
            this.filePathTextBoxAndButtonWithCloudControl.FileTypes = ((Selmerel.Core.FileTypes)((long)(8589934656)));
            this.filePathTextBoxAndButtonWithCloudControl.FileUsage = ((Selmerel.Core.FileUsage)(0));
            this.filePathTextBoxAndButtonWithCloudControl.IsDirectory = false;
            this.filePathTextBoxAndButtonWithCloudControl.Location = new System.Drawing.Point(7, 22);
            this.filePathTextBoxAndButtonWithCloudControl.Margin = new System.Windows.Forms.Padding(4);
            this.filePathTextBoxAndButtonWithCloudControl.Name = "filePathTextBoxAndButtonWithCloudControl";
            this.filePathTextBoxAndButtonWithCloudControl.Size = new System.Drawing.Size(435, 66);
            this.filePathTextBoxAndButtonWithCloudControl.TabIndex = 0;
            // 
            // buttonLoadXML
            // 
            this.buttonLoadXML.BackColor = System.Drawing.SystemColors.Window;
            this.buttonLoadXML.Location = new System.Drawing.Point(259, 167);
            this.buttonLoadXML.Name = "buttonLoadXML";
            this.buttonLoadXML.Size = new System.Drawing.Size(83, 23);
            this.buttonLoadXML.TabIndex = 5;
            this.buttonLoadXML.Text = "Load  XML";
            this.buttonLoadXML.UseVisualStyleBackColor = false;
            this.buttonLoadXML.Visible = false;
            this.buttonLoadXML.Click += new System.EventHandler(this.buttonLoadXML_Click);
            // 
            // buttonTestConnection
            // 
            this.buttonTestConnection.BackColor = System.Drawing.SystemColors.Window;
            this.buttonTestConnection.Location = new System.Drawing.Point(147, 167);
            this.buttonTestConnection.Name = "buttonTestConnection";
            this.buttonTestConnection.Size = new System.Drawing.Size(106, 23);
            this.buttonTestConnection.TabIndex = 4;
            this.buttonTestConnection.Text = "Test Connection...";
            this.buttonTestConnection.UseVisualStyleBackColor = false;
            this.buttonTestConnection.Click += new System.EventHandler(this.buttonTestConnection_Click);
            // 
            // MSAccessConnectionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox);
            this.Name = "MSAccessConnectionControl";
            this.Size = new System.Drawing.Size(448, 255);
            this.groupBox.ResumeLayout(false);
            this.groupBox.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
