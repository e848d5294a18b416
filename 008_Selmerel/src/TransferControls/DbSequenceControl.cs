/*
 * Provides an editor panel for a database-backed sequence generator. A button opens a connection
 * dialog, a read-only box shows the chosen connection, and a details group holds the sequence name
 * and a preview checkbox. User edits flow from the controls into SequenceGenerator through the
 * change handlers, while RefreshDetails pushes generator state back into the controls. The
 * inherited Suspended flag is raised around programmatic updates so the handlers don't write those
 * values back. The details group stays disabled until the generator has a DbInfo.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Persistence;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class DbSequenceControl : SequenceControlBase
    {
        #region Ctors and Dtors

        public DbSequenceControl()
        {
            InitializeComponent();

            buttonDbConnection.Click += buttonDbConnection_Click;
            checkboxUseMemPreview.CheckedChanged += checkboxUseMemPreview_CheckedChanged;
            textBoxSequenceName.TextChanged += TextBoxSequenceName_TextChanged;
        }

        private void TextBoxSequenceName_TextChanged(object sender, EventArgs e)
        {
            // Returns while RefreshDetails fills the box, so loading the name doesn't write it
            // back. Otherwise each text change copies the box text, including an empty one, into
            // SequenceName.
            if (Suspended) return;

            SequenceGenerator.SequenceName = textBoxSequenceName.Text;
        }

        private void checkboxUseMemPreview_CheckedChanged(object sender, EventArgs e)
        {
            if (Suspended) return;

            // Copied straight across with no validation; the preview flag is stored even while the
            // group is being refreshed only if Suspended is false.
            SequenceGenerator.UseMemoryGeneratorForPreview = checkboxUseMemPreview.Checked;
        }

        private void buttonDbConnection_Click(object sender, EventArgs e)
        {
            // Suspended blocks re-entry from a second click and keeps the name and checkbox
            // handlers idle while the dialog runs and its result is displayed.
            if (Suspended) return;
            Suspended = true;
            GetDbInfo();
            Suspended = false;
        }

        #endregion

        /// <summary>
        /// Base state is refreshed first, then the flag is raised so assigning the text and
        /// checkbox doesn't loop back into SequenceGenerator. A null DbInfo shows as an empty
        /// connection box.
        /// </summary>
        protected override void RefreshDetails()
        {
            base.RefreshDetails();
            Suspended = true;
            textBoxSequenceName.Text = SequenceGenerator.SequenceName;
            textBoxDbConnectionInfo.Text = SequenceGenerator.DbInfo != null ? SequenceGenerator.DbInfo.ToString() : string.Empty;
            checkboxUseMemPreview.Checked = SequenceGenerator.UseMemoryGeneratorForPreview;
            SetControlState();
            Suspended = false;
        }

        /// <summary>
        /// Opens the dialog seeded with the current DbInfo. A null result leaves the generator and
        /// display untouched. A non-null result replaces DbInfo, rewrites the connection text and
        /// re-enables the details group through SetControlState.
        /// </summary>
        private void GetDbInfo()
        {
            var dbInfo = SequenceGenerator.DbInfo;
            // "RecentSequenceConnection" is the default tag handed to the dialog, and true asks it
            // to request a database name.
            dbInfo = GetDbInfo("RecentSequenceConnection", dbInfo, true);

            if (dbInfo != null)
            {
                SequenceGenerator.DbInfo = dbInfo;
            }
            else
                return;

            SetConnectionDetails(SequenceGenerator.DbInfo);
            SetControlState();
        }


        protected override void SetControlState()
        {
            base.SetControlState();
            // A name or preview option can only be edited once a connection has been chosen.
            groupBoxDetails.Enabled = SequenceGenerator.DbInfo != null;
        }

        private void SetConnectionDetails(DatabaseInfo databaseInfo)
        {
            if (databaseInfo == null)
            {
                textBoxDbConnectionInfo.Text = string.Empty;
                return;
            }
            textBoxDbConnectionInfo.Text = databaseInfo.ToString();
        }

        /// <summary>
        /// Builds a ConnectionInfoUI carrying the designer context, always asking for a schema and
        /// asking for a database name per includeDatabaseName. Shows it over ParentForm, limited to
        /// the provider list from GetSequenceDbProviders, and returns whatever the dialog returns.
        /// </summary>
        protected DatabaseInfo GetDbInfo(string defaultTag, DatabaseInfo dbInfo, bool includeDatabaseName)
        {
            var connectionInfoUi = new ConnectionInfoUI()
            {
                DesignerContext = DesignerContext,
                AskForDatabaseName = includeDatabaseName
            };

            connectionInfoUi.AskForSchema = true;

            var ret = connectionInfoUi.GetDbInfo(ParentForm, dbInfo, defaultTag, false, JaldaLinContext.DbProviders.GetSequenceDbProviders());
            return ret;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            label4.Text = Localization.Localizable.Controls.PersistedSequenceControl_label4_Text;
            buttonDbConnection.Text = Localization.Localizable.Controls.PersistedSequenceControl_buttonDbConnection_Text;
            labelSeqName.Text = Localization.Localizable.Controls.PersistedSequenceControl_labelSeqName_Text;
            checkboxUseMemPreview.Text = Localization.Localizable.Controls.PersistedSequenceControl_checkboxUseMemPreview_Text;
        }
        #region Component Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        private Label label4;
        private Button buttonDbConnection;
        private TextBox textBoxDbConnectionInfo;
        private Label labelSeqName;
        private CheckBox checkboxUseMemPreview;
        private Panel panel1;
        private TextBox textBoxSequenceName;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if <see cref="WindowsControl.Dispose()"/> was called; false if the class is being finalized by the garbage collector.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer container is released only on an explicit dispose, before the base
            // class cleans up.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label4 = new System.Windows.Forms.Label();
            this.buttonDbConnection = new System.Windows.Forms.Button();
            this.textBoxDbConnectionInfo = new System.Windows.Forms.TextBox();
            this.labelSeqName = new System.Windows.Forms.Label();
            this.checkboxUseMemPreview = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.textBoxSequenceName = new System.Windows.Forms.TextBox();
            this.groupBoxDetails.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxDetails
            // 
            this.groupBoxDetails.Controls.Add(this.textBoxSequenceName);
            this.groupBoxDetails.Controls.Add(this.checkboxUseMemPreview);
            this.groupBoxDetails.Controls.Add(this.labelSeqName);
            this.groupBoxDetails.Location = new System.Drawing.Point(7, 40);
            this.groupBoxDetails.Margin = new System.Windows.Forms.Padding(4);
            this.groupBoxDetails.Padding = new System.Windows.Forms.Padding(4);
            this.groupBoxDetails.Size = new System.Drawing.Size(377, 138);
            // 
            // label4
            // 
            this.label4.AutoEllipsis = true;
            this.label4.BackColor = System.Drawing.SystemColors.Window;
            this.label4.Location = new System.Drawing.Point(1, 16);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(86, 17);
            this.label4.TabIndex = 3;
            this.label4.Text = "Connection:";
            // 
            // buttonDbConnection
            // 
            this.buttonDbConnection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonDbConnection.BackColor = System.Drawing.SystemColors.Window;
            this.buttonDbConnection.Location = new System.Drawing.Point(353, 11);
            this.buttonDbConnection.Name = "buttonDbConnection";
            this.buttonDbConnection.Size = new System.Drawing.Size(31, 23);
            this.buttonDbConnection.TabIndex = 5;
            this.buttonDbConnection.Text = "...";
            this.buttonDbConnection.UseVisualStyleBackColor = false;
            // 
            // textBoxDbConnectionInfo
            // 
            this.textBoxDbConnectionInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxDbConnectionInfo.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxDbConnectionInfo.Location = new System.Drawing.Point(92, 13);
            this.textBoxDbConnectionInfo.Name = "textBoxDbConnectionInfo";
            this.textBoxDbConnectionInfo.ReadOnly = true;
            this.textBoxDbConnectionInfo.Size = new System.Drawing.Size(255, 20);
            this.textBoxDbConnectionInfo.TabIndex = 4;
            // 
            // labelSeqName
            // 
            this.labelSeqName.AutoEllipsis = true;
            this.labelSeqName.BackColor = System.Drawing.SystemColors.Window;
            this.labelSeqName.Location = new System.Drawing.Point(7, 31);
            this.labelSeqName.Name = "labelSeqName";
            this.labelSeqName.Size = new System.Drawing.Size(86, 17);
            this.labelSeqName.TabIndex = 6;
            this.labelSeqName.Text = "Sequence:";
            // 
            // checkboxUseMemPreview
            // 
            this.checkboxUseMemPreview.AutoEllipsis = true;
            this.checkboxUseMemPreview.BackColor = System.Drawing.SystemColors.Window;
            this.checkboxUseMemPreview.Location = new System.Drawing.Point(10, 54);
            this.checkboxUseMemPreview.Name = "checkboxUseMemPreview";
            this.checkboxUseMemPreview.Size = new System.Drawing.Size(350, 24);
            this.checkboxUseMemPreview.TabIndex = 2;
            this.checkboxUseMemPreview.Text = "Use Memory Sequence during previews";
            this.checkboxUseMemPreview.UseVisualStyleBackColor = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.buttonDbConnection);
            this.panel1.Controls.Add(this.textBoxDbConnectionInfo);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(387, 181);
            this.panel1.TabIndex = 8;
            // 
            // textBoxSequenceName
            // 
            this.textBoxSequenceName.Location = new System.Drawing.Point(85, 28);
            this.textBoxSequenceName.Name = "textBoxSequenceName";
            this.textBoxSequenceName.Size = new System.Drawing.Size(255, 20);
            this.textBoxSequenceName.TabIndex = 7;
            // 
            // DbSequenceControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "DbSequenceControl";
            this.Size = new System.Drawing.Size(387, 181);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.groupBoxDetails, 0);
            this.groupBoxDetails.ResumeLayout(false);
            this.groupBoxDetails.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
