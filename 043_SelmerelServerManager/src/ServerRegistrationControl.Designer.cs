using System.ComponentModel;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Navigation;

namespace Selmerel.ServerManager
{
    partial class ServerRegistrationControl
    {
        private IContainer components = null;
        private Button buttonTestConnection;
        private GroupBox groupBoxServerInfo;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Selmerel.IDE.SelmerelNavigationBarPanel navigationBarPanel1;
        private Panel panelServerConnection;
        private TextBox textBoxHost;
        private TextBox textBoxPortNumber;
        private Label textBoxServerURI;
        private TextBox textBoxTimeout;
        private Button buttonHelp;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            MetroLightNavigationBarRenderer metroLightNavigationBarRenderer = new MetroLightNavigationBarRenderer();
            navigationBarPanel1 = new IDE.SelmerelNavigationBarPanel();
            panelServerConnection = new Panel();
            groupBoxServerInfo = new GroupBox();
            textBoxServerURI = new Label();
            label4 = new Label();
            textBoxTimeout = new TextBox();
            label3 = new Label();
            buttonTestConnection = new Button();
            textBoxPortNumber = new TextBox();
            textBoxHost = new TextBox();
            label2 = new Label();
            label1 = new Label();
            buttonHelp = new Button();
            ((System.ComponentModel.ISupportInitialize)navigationBarPanel1).BeginInit();
            navigationBarPanel1.SuspendLayout();
            panelServerConnection.SuspendLayout();
            groupBoxServerInfo.SuspendLayout();
            SuspendLayout();
            // 
            // navigationBarPanel1
            // 
            navigationBarPanel1.BackColor = System.Drawing.SystemColors.Window;
            navigationBarPanel1.Controls.Add(panelServerConnection);
            navigationBarPanel1.Dock = DockStyle.Fill;
            navigationBarPanel1.Location = new System.Drawing.Point(0, 0);
            navigationBarPanel1.Margin = new Padding(4);
            navigationBarPanel1.Name = "navigationBarPanel1";
            navigationBarPanel1.Renderer = metroLightNavigationBarRenderer;
            navigationBarPanel1.Size = new System.Drawing.Size(669, 471);
            navigationBarPanel1.Style = QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanelStyle.VisualStudio2012;
            navigationBarPanel1.TabIndex = 0;
            navigationBarPanel1.Text = "Server Connection";
            // 
            // panelServerConnection
            // 
            panelServerConnection.AutoScroll = true;
            panelServerConnection.BackColor = System.Drawing.SystemColors.Window;
            panelServerConnection.Controls.Add(groupBoxServerInfo);
            panelServerConnection.Dock = DockStyle.Fill;
            panelServerConnection.Location = new System.Drawing.Point(1, 31);
            panelServerConnection.Margin = new Padding(4);
            panelServerConnection.Name = "panelServerConnection";
            panelServerConnection.Size = new System.Drawing.Size(667, 439);
            panelServerConnection.TabIndex = 1;
            // 
            // groupBoxServerInfo
            // 
            groupBoxServerInfo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBoxServerInfo.BackColor = System.Drawing.SystemColors.Window;
            groupBoxServerInfo.Controls.Add(buttonHelp);
            groupBoxServerInfo.Controls.Add(textBoxServerURI);
            groupBoxServerInfo.Controls.Add(label4);
            groupBoxServerInfo.Controls.Add(textBoxTimeout);
            groupBoxServerInfo.Controls.Add(label3);
            groupBoxServerInfo.Controls.Add(buttonTestConnection);
            groupBoxServerInfo.Controls.Add(textBoxPortNumber);
            groupBoxServerInfo.Controls.Add(textBoxHost);
            groupBoxServerInfo.Controls.Add(label2);
            groupBoxServerInfo.Controls.Add(label1);
            groupBoxServerInfo.Location = new System.Drawing.Point(4, 4);
            groupBoxServerInfo.Margin = new Padding(4);
            groupBoxServerInfo.Name = "groupBoxServerInfo";
            groupBoxServerInfo.Padding = new Padding(4);
            groupBoxServerInfo.Size = new System.Drawing.Size(660, 152);
            groupBoxServerInfo.TabIndex = 0;
            groupBoxServerInfo.TabStop = false;
            groupBoxServerInfo.Text = "Server Information";
            // 
            // textBoxServerURI
            // 
            textBoxServerURI.AutoSize = true;
            textBoxServerURI.Location = new System.Drawing.Point(112, 53);
            textBoxServerURI.Margin = new Padding(4, 0, 4, 0);
            textBoxServerURI.Name = "textBoxServerURI";
            textBoxServerURI.Size = new System.Drawing.Size(16, 15);
            textBoxServerURI.TabIndex = 10;
            textBoxServerURI.Text = "...";
            // 
            // label4
            // 
            label4.AutoEllipsis = true;
            label4.BackColor = System.Drawing.SystemColors.Window;
            label4.Location = new System.Drawing.Point(10, 26);
            label4.Margin = new Padding(4, 0, 4, 0);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(87, 20);
            label4.TabIndex = 8;
            label4.Text = "Server:";
            // 
            // textBoxTimeout
            // 
            textBoxTimeout.BackColor = System.Drawing.SystemColors.Window;
            textBoxTimeout.Location = new System.Drawing.Point(113, 116);
            textBoxTimeout.Margin = new Padding(4);
            textBoxTimeout.Name = "textBoxTimeout";
            textBoxTimeout.Size = new System.Drawing.Size(91, 23);
            textBoxTimeout.TabIndex = 6;
            textBoxTimeout.TextChanged += textBoxTimeout_TextChanged;
            // 
            // label3
            // 
            label3.AutoEllipsis = true;
            label3.BackColor = System.Drawing.SystemColors.Window;
            label3.Location = new System.Drawing.Point(10, 118);
            label3.Margin = new Padding(4, 0, 4, 0);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(87, 20);
            label3.TabIndex = 3;
            label3.Text = "Timeout:";
            // 
            // buttonTestConnection
            // 
            buttonTestConnection.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonTestConnection.BackColor = System.Drawing.SystemColors.Window;
            buttonTestConnection.Location = new System.Drawing.Point(462, 113);
            buttonTestConnection.Margin = new Padding(4);
            buttonTestConnection.Name = "buttonTestConnection";
            buttonTestConnection.Size = new System.Drawing.Size(178, 26);
            buttonTestConnection.TabIndex = 6;
            buttonTestConnection.Text = "Test And Save Connection...";
            buttonTestConnection.UseVisualStyleBackColor = false;
            buttonTestConnection.Click += buttonTestConnection_Click;
            // 
            // textBoxPortNumber
            // 
            textBoxPortNumber.BackColor = System.Drawing.SystemColors.Window;
            textBoxPortNumber.Location = new System.Drawing.Point(113, 83);
            textBoxPortNumber.Margin = new Padding(4);
            textBoxPortNumber.Name = "textBoxPortNumber";
            textBoxPortNumber.Size = new System.Drawing.Size(91, 23);
            textBoxPortNumber.TabIndex = 5;
            textBoxPortNumber.TextChanged += textBoxPortNumber_TextChanged;
            // 
            // textBoxHost
            // 
            textBoxHost.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            textBoxHost.BackColor = System.Drawing.SystemColors.Window;
            textBoxHost.CharacterCasing = CharacterCasing.Upper;
            textBoxHost.Location = new System.Drawing.Point(113, 26);
            textBoxHost.Margin = new Padding(4);
            textBoxHost.Name = "textBoxHost";
            textBoxHost.Size = new System.Drawing.Size(527, 23);
            textBoxHost.TabIndex = 4;
            textBoxHost.TextChanged += textBoxHost_TextChanged;
            // 
            // label2
            // 
            label2.AutoEllipsis = true;
            label2.BackColor = System.Drawing.SystemColors.Window;
            label2.Location = new System.Drawing.Point(10, 86);
            label2.Margin = new Padding(4, 0, 4, 0);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(87, 20);
            label2.TabIndex = 1;
            label2.Text = "Port Number:";
            // 
            // label1
            // 
            label1.AutoEllipsis = true;
            label1.BackColor = System.Drawing.SystemColors.Window;
            label1.Location = new System.Drawing.Point(10, 52);
            label1.Margin = new Padding(4, 0, 4, 0);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(87, 20);
            label1.TabIndex = 0;
            label1.Text = "Host Name:";
            // 
            // buttonHelp
            // 
            buttonHelp.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonHelp.FlatStyle = FlatStyle.Flat;
            buttonHelp.Image = Properties.Resources.questionMark;
            buttonHelp.Location = new System.Drawing.Point(615, 53);
            buttonHelp.Name = "buttonHelp";
            buttonHelp.Size = new System.Drawing.Size(25, 25);
            buttonHelp.TabIndex = 11;
            buttonHelp.UseVisualStyleBackColor = true;
            buttonHelp.Click += buttonHelp_Click;
            // 
            // ServerRegistrationControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(navigationBarPanel1);
            Margin = new Padding(4);
            Name = "ServerRegistrationControl";
            Size = new System.Drawing.Size(669, 471);
            ((System.ComponentModel.ISupportInitialize)navigationBarPanel1).EndInit();
            navigationBarPanel1.ResumeLayout(false);
            panelServerConnection.ResumeLayout(false);
            groupBoxServerInfo.ResumeLayout(false);
            groupBoxServerInfo.PerformLayout();
            ResumeLayout(false);
        }
    }
}
