/*
 * Provides a dialog for defining a shared web-service connection. On OK, the connection is
 * registered with a file context and recorded in a most-recently-used list. The constructor
 * restores the saved window size, then seeds the embedded connection control with a new
 * web-service connection whose name is not yet used in the context. OK closes the dialog only when
 * the control's connection test passes. Closing the form saves its width and height for the next
 * time it opens.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    public class FormAddSharedActionWebConnection : OKCancelDialogForm
    {
        private IFileContext FileContext;

        private const string DefaultWidthTag = "AddSharedActionWebConnectionDefaultWidth";

        private const string DefaultHeightTag = "AddSharedActionWebConnectionDefaultHeight";

        private IContainer components;

        private WebConnectionControl2 webConnectionControl21;
        private TableLayoutPanel tableLayoutPanel1;

        /// <summary>
        /// Runs a new test each time it is read; the result is not cached.
        /// </summary>
        private bool ConnectionSuccessful => webConnectionControl21.TestConnection();

        public FormAddSharedActionWebConnection(IFileContext fileContext)
        {
            FileContext = fileContext;
            InitializeComponent();
            RestoreDefaultSize();
            webConnectionControl21.Connection = new FtpConnectInfo()
            {
                sharedConnectionName = GetUniqueName(),
                Type = FSConnectionType.WEBSERVICE,
            };
            // Must come after InitializeComponent, which sets a different tag that this one
            // replaces.
            webConnectionControl21.MruTagName = DefaultManager.WebConnectionMru;
        }

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            if (ConnectionSuccessful)
            {
                // When FileContext is null the connection is not registered, but it still goes to
                // the MRU list and the dialog closes.
                FileContext?.AddFileConnectionInfo(webConnectionControl21.Connection.sharedConnectionName,webConnectionControl21.Connection);
                AddtoMRUItemList();
                base.bitmapButtonOK_Click(sender, e);
                return;
            }
            // Resetting DialogResult to None keeps the form open after a failed test.
            DialogResult = DialogResult.None;
        }

        private void RestoreDefaultSize() 
        {
            // A missing or non-numeric stored value leaves the designer size unchanged.
            if (int.TryParse(JaldaLinContext.UserContext.Retrieve(DefaultWidthTag), out var userDefaultWidth))
            {
                Width = userDefaultWidth;
            }
            if (int.TryParse(JaldaLinContext.UserContext.Retrieve(DefaultHeightTag), out var userDefaultHeight))
            {
                Height = userDefaultHeight;
            }
        }

        private void AddtoMRUItemList()
        {
            if (string.IsNullOrEmpty(webConnectionControl21.MruTagName))
            {
                return;
            }
            if (webConnectionControl21.Connection != null)
            {
                MruManager mruManager = new MruManager();
                // Stores the connection as XML, labelled with its provider-type description
                // followed by its shared name.
                mruManager.AddInstance(webConnectionControl21.MruTagName, XmlConverter.ClassObjectToXml(webConnectionControl21.Connection), EnumProcessor.GetDescription(webConnectionControl21.Connection.ProviderType) + webConnectionControl21.Connection.sharedConnectionName);
            }
        }
        
        private string GetUniqueName()
        {
            string baseName = Localizable.Strings.Connection;
            string modifiedName = baseName;
            Dictionary<string, FtpConnectInfo> dictionary = FileContext?.FileConnections;
            // If the base name and base_1 are both taken, the loop tries base_1 and then base_2,
            // and returns base_2. With no dictionary, the base name is returned.
            for (int nameIndex = 1; dictionary != null && dictionary.ContainsKey(modifiedName); nameIndex++)
            {
                modifiedName = baseName + "_" + nameIndex;
            }
            return modifiedName;
        }

        private void FormAddSharedActionWebConnection_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs on every close, including Cancel.
            JaldaLinContext.UserContext.DepositDefault(DefaultWidthTag, Width.ToString());
            JaldaLinContext.UserContext.DepositDefault(DefaultHeightTag, Height.ToString());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            webConnectionControl21 = new Selmerel.BaseControls.WebConnectionControl2();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panelBody.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBody
            // 
            this.panelBody.Controls.Add(this.tableLayoutPanel1);
            this.panelBody.Size = new System.Drawing.Size(603, 517);
            // 
            // webConnectionControl21
            // 
            this.webConnectionControl21.AllowSkinning = true;
            this.webConnectionControl21.ApplyControlFormatting = false;
            this.webConnectionControl21.AutoScroll = true;
            this.webConnectionControl21.Connection = null;
            this.webConnectionControl21.DefaultPortNumber = 0;
            this.webConnectionControl21.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webConnectionControl21.Location = new System.Drawing.Point(3, 3);
            this.webConnectionControl21.MruTagName = "WebConnectInfo";
            this.webConnectionControl21.Name = "webConnectionControl21";
            this.webConnectionControl21.Size = new System.Drawing.Size(597, 511);
            this.webConnectionControl21.TabIndex = 0;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.webConnectionControl21, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(603, 517);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // FormAddSharedActionWebConnection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(603, 540);
            this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.Name = "FormAddSharedActionWebConnection";
            this.ShowCancel = true;
            this.helpProvider.SetShowHelp(this, true);
            this.Text = "Add a Web Connection";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormAddSharedActionWebConnection_FormClosing);
            this.panelBody.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
