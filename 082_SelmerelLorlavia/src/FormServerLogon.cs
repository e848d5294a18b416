/*
 * Shows a logon dialog where the user picks a server connection from a recently used list or edits
 * one in the embedded registration control; the dialog closes once that control reports a
 * connection attempt. On load it fills the recent list from the user's MRU entries, reads the
 * stored default connection and pushes it into the control. `_ModifiedByRefresh` is set while the
 * form itself changes the combo or the control, so the selection handler ignores those changes.
 * When a result arrives, `DialogResult` becomes Yes or No, the control's connection is copied
 * back, and it is stored both as an MRU entry and as the new default.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.ServerManager;
using Selmerel.Transfer.Server;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using TransferUISkeleton.Properties;

namespace Selmerel.Lorlavia
{
	public class FormServerLogon : BaseForm
    {
        /// <summary>
        /// True while `FillRecentCombo` or `RefreshView` change controls, so
        /// `comboBoxRecent_SelectedIndexChanged` does not treat those changes as a user selection.
        /// </summary>
        protected bool _ModifiedByRefresh = false;

        public FormServerLogon()
        {
            InitializeComponent();

            if (JaldaLinContext.Product == Product.Lorlavia)
            {
                Icon = BitmapButton.FindResourceImage(Localizable.Images.LorlaviaMulti);
                pictureBox1.Image = TransferUISkeleton.Properties.Resources.comp2centConnect;
            }
            else if (JaldaLinContext.Product == Product.RulesManager)
            {
                Icon = BitmapButton.FindResourceImage(Localizable.Images.RMIcon);
                pictureBox1.Image = TransferUISkeleton.Properties.Resources.comp2rmConnect;
            }
            // Set after `InitializeComponent`, so this replaces the designer's `false`.
            serverRegistrationControl.MustConnect = true;
            Load += FormServerLogon_Load;
            serverRegistrationControl.ConnectionResultPublished += ServerRegistrationControl_ConnectionResultPublished;

            labelVersion.BackColor = Color.Transparent;
            labelVersion.ForeColor = Color.SteelBlue;
            labelVersion.Text = Localizable.Controls.Splash_labelVersionlabel_Text +" "+ Assembly.GetEntryAssembly().GetName().Version.ToString();
        }

        /// <summary>
        /// Starts as the stored default, is replaced by a combo selection, and after a connection
        /// result holds the connection read back from the control.
        /// </summary>
        public ServerConnection ServerConnection { get; set; }
        
        protected void FillRecentCombo(ComboBox recentConnectionComboBox)
        {
            _ModifiedByRefresh = true;
            recentConnectionComboBox.Items.Clear();

            foreach (MruItem mruItem in JaldaLinContext.UserContext.GetListForDisplay("ServerLogon"))
            {
                try
                {
                    // Each MRU description holds the XML written by `SetMru`; an entry that throws
                    // during conversion is left out and the loop goes on to the next.
                    var serverConnection = (ServerConnection)XmlConverter.XmlToClassObject(mruItem.Description, typeof(ServerConnection));
                    recentConnectionComboBox.Items.Add(serverConnection);
                }
                catch { }
            }

            // The items are `ServerConnection` objects, so the list shows each one's `URI`
            // property.
            recentConnectionComboBox.DisplayMember = "URI";
            _ModifiedByRefresh = false;
        }

        protected void LoadDefaultServerConnection()
        {
            // A null default means none has been stored yet, which gives a new empty
            // `ServerConnection`.
            var defaultText = DefaultManager.GetDefault("ServerLogon");
            if (defaultText != null)
                ServerConnection = (ServerConnection)XmlConverter.XmlToClassObject(defaultText, typeof(ServerConnection));
            else
            {
                ServerConnection = new ServerConnection();
            }
        }

        protected void SetMru()
        {
            // The URI becomes the MRU display text and the XML its description, which
            // `FillRecentCombo` parses back; the same XML is the default that
            // `LoadDefaultServerConnection` reads.
            JaldaLinContext.UserContext.Personalizer.MruManager.AddInstance("ServerLogon", ServerConnection.URI, XmlConverter.ClassObjectToXml(ServerConnection), null, null);
            DefaultManager.SetDefault("ServerLogon", XmlConverter.ClassObjectToXml(ServerConnection));
        }

        private void ServerRegistrationControl_ConnectionResultPublished(object sender, ConnectionStatusEventArgs e)
        {
            if (e.ConnectionSucceeded)
            {
                DialogResult = DialogResult.Yes;
            }
            else
            {
                // Any result without `ConnectionSucceeded` closes the dialog with No.
                DialogResult = DialogResult.No;
            }

            // Copied back before `SetMru`, so the connection as entered in the control is what
            // gets remembered, whether or not the attempt succeeded.
            this.ServerConnection = serverRegistrationControl.ServerConnection;
            SetMru();
            Close();
        }

        private void FormServerLogon_Load(object sender, EventArgs e)
        {
            FillRecentCombo(comboBoxRecent);
            // Runs after the combo is filled so that `RefreshView` has a connection; filling
            // happens with the flag set, so clearing the items does not reach the selection
            // handler's body.
            LoadDefaultServerConnection();
            RefreshView();
        }

        private void RefreshView()
        {
            if (ServerConnection == null)
                return;

            _ModifiedByRefresh = true;
            serverRegistrationControl.ServerConnection = ServerConnection;
            _ModifiedByRefresh = false;
        }

        private void comboBoxRecent_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;
            // `SelectedItem` is one of the `ServerConnection` objects added by `FillRecentCombo`;
            // if it is null, `RefreshView` returns without touching the control.
            ServerConnection = (ServerConnection)comboBoxRecent.SelectedItem;
            RefreshView();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            labelRecentlyUsed.Text = Localizable.Controls.ConnectionInfoControl_labelRecentlyUsedAgent_Text;
            navigationBarPanel1.Text = Localizable.Controls.ServerRegistrationControl_navigationBarPanel1_Text;
            serverRegistrationControl.TestButtonText = Localizable.Controls.Connect;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer components;

        private void InitializeComponent()
        {
            QuaneniaSoftware.UIStudio.NavigationBar.MetroLightNavigationBarRenderer metroLightNavigationBarRenderer1 = new QuaneniaSoftware.UIStudio.NavigationBar.MetroLightNavigationBarRenderer();
            this.panel1 = new System.Windows.Forms.Panel();
            this.navigationBarPanel1 = new Selmerel.IDE.SelmerelNavigationBarPanel();
            this.panelServerConnection = new System.Windows.Forms.Panel();
            this.panelRecent = new System.Windows.Forms.Panel();
            this.labelRecentlyUsed = new System.Windows.Forms.Label();
            this.comboBoxRecent = new System.Windows.Forms.ComboBox();
            this.panelConnectionDetails = new System.Windows.Forms.Panel();
            this.serverRegistrationControl = new Selmerel.ServerManager.ServerRegistrationControl();
            this.labelVersion = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.navigationBarPanel1)).BeginInit();
            this.navigationBarPanel1.SuspendLayout();
            this.panelServerConnection.SuspendLayout();
            this.panelRecent.SuspendLayout();
            this.panelConnectionDetails.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.navigationBarPanel1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 240);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(540, 206);
            this.panel1.TabIndex = 1;
            // 
            // navigationBarPanel1
            // 
            this.navigationBarPanel1.BackColor = System.Drawing.SystemColors.Window;
            this.navigationBarPanel1.Controls.Add(this.panelServerConnection);
            this.navigationBarPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.navigationBarPanel1.Location = new System.Drawing.Point(0, 0);
            this.navigationBarPanel1.Name = "navigationBarPanel1";
            metroLightNavigationBarRenderer1.NavigationBarBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(218)))), ((int)(((byte)(223)))))) ;
            metroLightNavigationBarRenderer1.NavigationBarHeaderBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(234)))), ((int)(((byte)(240)))))) ;
            metroLightNavigationBarRenderer1.NavigationBarHeaderFont = new System.Drawing.Font("Segoe UI", 9F);
            metroLightNavigationBarRenderer1.NavigationBarHeaderPadding = 7;
            metroLightNavigationBarRenderer1.NavigationBarPanelBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.White) ;
            metroLightNavigationBarRenderer1.NavigationBarSplitterBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(234)))), ((int)(((byte)(240)))))) ;
            metroLightNavigationBarRenderer1.NavigationBarSplitterDecorationBackBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(234)))), ((int)(((byte)(240)))))) ;
            metroLightNavigationBarRenderer1.NavigationBarSplitterDecorationForeBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(234)))), ((int)(((byte)(240)))))) ;
            metroLightNavigationBarRenderer1.NavigationBarSubHeaderBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(249)))))) ;
            metroLightNavigationBarRenderer1.NavigationBarSubHeaderFont = new System.Drawing.Font("Segoe UI", 9F);
            metroLightNavigationBarRenderer1.NavigationPaneDefaultBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.White) ;
            metroLightNavigationBarRenderer1.NavigationPaneDefaultButtonBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(249)))))) ;
            metroLightNavigationBarRenderer1.NavigationPaneDefaultButtonFont = new System.Drawing.Font("Segoe UI", 9F);
            this.navigationBarPanel1.Renderer = metroLightNavigationBarRenderer1;
            this.navigationBarPanel1.Size = new System.Drawing.Size(540, 206);
            this.navigationBarPanel1.Style = QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanelStyle.Button;
            this.navigationBarPanel1.TabIndex = 1;
            this.navigationBarPanel1.Text = "Server Connection";
            // 
            // panelServerConnection
            // 
            this.panelServerConnection.AutoScroll = true;
            this.panelServerConnection.BackColor = System.Drawing.SystemColors.Window;
            this.panelServerConnection.Controls.Add(this.panelRecent);
            this.panelServerConnection.Controls.Add(this.panelConnectionDetails);
            this.panelServerConnection.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelServerConnection.Location = new System.Drawing.Point(1, 31);
            this.panelServerConnection.Name = "panelServerConnection";
            this.panelServerConnection.Size = new System.Drawing.Size(538, 174);
            this.panelServerConnection.TabIndex = 1;
            // 
            // panelRecent
            // 
            this.panelRecent.Controls.Add(this.labelRecentlyUsed);
            this.panelRecent.Controls.Add(this.comboBoxRecent);
            this.panelRecent.Location = new System.Drawing.Point(0, 0);
            this.panelRecent.Name = "panelRecent";
            this.panelRecent.Size = new System.Drawing.Size(536, 33);
            this.panelRecent.TabIndex = 9;
            // 
            // labelRecentlyUsed
            // 
            this.labelRecentlyUsed.AutoEllipsis = true;
            this.labelRecentlyUsed.Location = new System.Drawing.Point(13, 10);
            this.labelRecentlyUsed.Name = "labelRecentlyUsed";
            this.labelRecentlyUsed.Size = new System.Drawing.Size(80, 13);
            this.labelRecentlyUsed.TabIndex = 5;
            this.labelRecentlyUsed.Text = "Recently Used:";
            // 
            // comboBoxRecent
            // 
            this.comboBoxRecent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxRecent.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRecent.FormattingEnabled = true;
            this.comboBoxRecent.Location = new System.Drawing.Point(101, 7);
            this.comboBoxRecent.Name = "comboBoxRecent";
            this.comboBoxRecent.Size = new System.Drawing.Size(416, 21);
            this.comboBoxRecent.TabIndex = 6;
            this.comboBoxRecent.SelectedIndexChanged += new System.EventHandler(this.comboBoxRecent_SelectedIndexChanged);
            // 
            // panelConnectionDetails
            // 
            this.panelConnectionDetails.Controls.Add(this.serverRegistrationControl);
            this.panelConnectionDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelConnectionDetails.Location = new System.Drawing.Point(0, 0);
            this.panelConnectionDetails.Name = "panelConnectionDetails";
            this.panelConnectionDetails.Size = new System.Drawing.Size(538, 174);
            this.panelConnectionDetails.TabIndex = 8;
            // 
            // serverRegistrationControl
            // 
            this.serverRegistrationControl.AllowSkinning = true;
            this.serverRegistrationControl.ApplyControlFormatting = false;
            this.serverRegistrationControl.AutoScroll = true;
            this.serverRegistrationControl.IsEditOperation = false;
            this.serverRegistrationControl.Location = new System.Drawing.Point(-1, 7);
            this.serverRegistrationControl.Margin = new System.Windows.Forms.Padding(4);
            this.serverRegistrationControl.MustConnect = false;
            this.serverRegistrationControl.Name = "serverRegistrationControl";
            this.serverRegistrationControl.ServerConnection = null;
            this.serverRegistrationControl.Size = new System.Drawing.Size(539, 167);
            this.serverRegistrationControl.TabIndex = 7;
            // 
            // labelVersion
            // 
            this.labelVersion.AutoSize = true;
            this.labelVersion.BackColor = System.Drawing.SystemColors.Window;
            this.labelVersion.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelVersion.ForeColor = System.Drawing.Color.SteelBlue;
            this.labelVersion.Location = new System.Drawing.Point(220, 179);
            this.labelVersion.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new System.Drawing.Size(47, 14);
            this.labelVersion.TabIndex = 10;
            this.labelVersion.Text = "Version:";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.pictureBox1.Image = global::TransferUISkeleton.Properties.Resources.comp21;
            this.pictureBox1.InitialImage = global::TransferUISkeleton.Properties.Resources.comp21;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(540, 240);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // FormServerLogon
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(540, 446);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pictureBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormServerLogon";
            this.helpProvider.SetShowHelp(this, true);
            this.Text = "Server Connection";
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.navigationBarPanel1)).EndInit();
            this.navigationBarPanel1.ResumeLayout(false);
            this.panelServerConnection.ResumeLayout(false);
            this.panelRecent.ResumeLayout(false);
            this.panelConnectionDetails.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.ComboBox comboBoxRecent;
        private System.Windows.Forms.Label labelRecentlyUsed;
        private System.Windows.Forms.Panel panel1;
        private Selmerel.IDE.SelmerelNavigationBarPanel navigationBarPanel1;
        private System.Windows.Forms.Panel panelServerConnection;
        private Selmerel.ServerManager.ServerRegistrationControl serverRegistrationControl;
        private System.Windows.Forms.Panel panelRecent;
        private System.Windows.Forms.Panel panelConnectionDetails;
        private System.Windows.Forms.PictureBox pictureBox1;
        protected System.Windows.Forms.Label labelVersion;
	}
}
