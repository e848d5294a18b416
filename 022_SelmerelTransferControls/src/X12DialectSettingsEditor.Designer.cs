using Selmerel.Edi;

namespace Selmerel.TransferControls
{
    partial class X12DialectSettingsEditor
    {
        private global::System.Windows.Forms.PropertyGrid propertyGridX12Settings;
        private TransactionMapEditor transactionMapEditorInbound;
        private TransactionMapEditor transactionMapEditorOutbound;
        private global::System.Windows.Forms.TabControl tabControl;
        private global::System.Windows.Forms.TabPage tabPageSettings;
        private global::System.Windows.Forms.TabPage tabPageInboundMaps;
        private global::System.Windows.Forms.TabPage tabPageOutboundMaps;
        private global::System.Windows.Forms.TabPage tabPageSequences;
        private global::System.Windows.Forms.PropertyGrid propertyGridSequences;



        private void InitializeComponent()
        {
            this.propertyGridX12Settings = new global::System.Windows.Forms.PropertyGrid();
            this.transactionMapEditorInbound = new Selmerel.TransferControls.TransactionMapEditor();
            this.transactionMapEditorOutbound = new TransactionMapEditor();
            this.tabControl = new global::System.Windows.Forms.TabControl();
            this.tabPageSettings = new global::System.Windows.Forms.TabPage();
            this.tabPageInboundMaps = new global::System.Windows.Forms.TabPage();
            this.tabPageOutboundMaps = new global::System.Windows.Forms.TabPage();
            this.tabPageSequences = new global::System.Windows.Forms.TabPage();
            this.propertyGridSequences = new global::System.Windows.Forms.PropertyGrid();
            this.tabControl.SuspendLayout();
            this.tabPageSettings.SuspendLayout();
            this.tabPageInboundMaps.SuspendLayout();
            this.tabPageOutboundMaps.SuspendLayout();
            this.tabPageSequences.SuspendLayout();
            this.SuspendLayout();
            // 
            // propertyGridX12Settings
            // 
            this.propertyGridX12Settings.BackColor = global::System.Drawing.SystemColors.Window;
            this.propertyGridX12Settings.CommandsBackColor = global::System.Drawing.SystemColors.Window;
            this.propertyGridX12Settings.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.propertyGridX12Settings.HelpBackColor = global::System.Drawing.SystemColors.Window;
            this.propertyGridX12Settings.Location = new global::System.Drawing.Point(3, 3);
            this.propertyGridX12Settings.Name = "propertyGridX12Settings";
            this.propertyGridX12Settings.Size = new global::System.Drawing.Size(955, 650);
            this.propertyGridX12Settings.TabIndex = 0;
            // 
            // transactionMapEditorInbound
            // 
            this.transactionMapEditorInbound.AllowSkinning = true;
            this.transactionMapEditorInbound.BackColor = global::System.Drawing.SystemColors.Window;
            this.transactionMapEditorInbound.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.transactionMapEditorInbound.Location = new global::System.Drawing.Point(3, 3);
            this.transactionMapEditorInbound.Name = "transactionMapEditorInbound";
            this.transactionMapEditorInbound.Size = new global::System.Drawing.Size(955, 650);
            this.transactionMapEditorInbound.TabIndex = 0;
            // 
            // transactionMapEditorOutbound
            // 
            this.transactionMapEditorOutbound.AllowSkinning = true;
            this.transactionMapEditorOutbound.BackColor = global::System.Drawing.SystemColors.Window;
            this.transactionMapEditorOutbound.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.transactionMapEditorOutbound.Location = new global::System.Drawing.Point(0, 0);
            this.transactionMapEditorOutbound.Name = "transactionMapEditorOutbound";
            this.transactionMapEditorOutbound.Size = new global::System.Drawing.Size(961, 656);
            this.transactionMapEditorOutbound.TabIndex = 0;
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPageSettings);
            this.tabControl.Controls.Add(this.tabPageInboundMaps);
            this.tabControl.Controls.Add(this.tabPageOutboundMaps);
            this.tabControl.Controls.Add(this.tabPageSequences);
            this.tabControl.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new global::System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new global::System.Drawing.Size(969, 682);
            this.tabControl.TabIndex = 4;
            // 
            // tabPageSettings
            // 
            this.tabPageSettings.BackColor = global::System.Drawing.SystemColors.Window;
            this.tabPageSettings.Controls.Add(this.propertyGridX12Settings);
            this.tabPageSettings.Location = new global::System.Drawing.Point(4, 22);
            this.tabPageSettings.Name = "tabPageSettings";
            this.tabPageSettings.Padding = new global::System.Windows.Forms.Padding(3);
            this.tabPageSettings.Size = new global::System.Drawing.Size(961, 656);
            this.tabPageSettings.TabIndex = 0;
            this.tabPageSettings.Text = "X12 Settings";
            // 
            // tabPageInboundMaps
            // 
            this.tabPageInboundMaps.BackColor = global::System.Drawing.SystemColors.Window;
            this.tabPageInboundMaps.Controls.Add(this.transactionMapEditorInbound);
            this.tabPageInboundMaps.Location = new global::System.Drawing.Point(4, 22);
            this.tabPageInboundMaps.Name = "tabPageInboundMaps";
            this.tabPageInboundMaps.Padding = new global::System.Windows.Forms.Padding(3);
            this.tabPageInboundMaps.Size = new global::System.Drawing.Size(961, 656);
            this.tabPageInboundMaps.TabIndex = 1;
            this.tabPageInboundMaps.Text = "Inbound Maps";
            // 
            // tabPageOutboundMaps
            // 
            this.tabPageOutboundMaps.BackColor = global::System.Drawing.SystemColors.Window;
            this.tabPageOutboundMaps.Controls.Add(this.transactionMapEditorOutbound);
            this.tabPageOutboundMaps.Location = new global::System.Drawing.Point(4, 22);
            this.tabPageOutboundMaps.Name = "tabPageOutboundMaps";
            this.tabPageOutboundMaps.Size = new global::System.Drawing.Size(961, 656);
            this.tabPageOutboundMaps.TabIndex = 2;
            this.tabPageOutboundMaps.Text = "Outbound Maps";
            // 
            // tabPageSequences
            // 
            this.tabPageSequences.BackColor = global::System.Drawing.SystemColors.Window;
            this.tabPageSequences.Controls.Add(this.propertyGridSequences);
            this.tabPageSequences.Location = new global::System.Drawing.Point(4, 22);
            this.tabPageSequences.Name = "tabPageSequences";
            this.tabPageSequences.Size = new global::System.Drawing.Size(961, 656);
            this.tabPageSequences.TabIndex = 3;
            this.tabPageSequences.Text = "Sequences";
            // 
            // propertyGridSequences
            // 
            this.propertyGridSequences.BackColor = global::System.Drawing.SystemColors.Window;
            this.propertyGridSequences.CommandsBackColor = global::System.Drawing.SystemColors.Window;
            this.propertyGridSequences.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.propertyGridSequences.HelpBackColor = global::System.Drawing.SystemColors.Window;
            this.propertyGridSequences.Location = new global::System.Drawing.Point(0, 0);
            this.propertyGridSequences.Name = "propertyGridSequences";
            this.propertyGridSequences.Size = new global::System.Drawing.Size(961, 656);
            this.propertyGridSequences.TabIndex = 0;
            // 
            // X12DialectSettingsEditor
            // 
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.tabControl);
            this.Name = "X12DialectSettingsEditor";
            this.Size = new global::System.Drawing.Size(969, 682);
            this.tabControl.ResumeLayout(false);
            this.tabPageSettings.ResumeLayout(false);
            this.tabPageInboundMaps.ResumeLayout(false);
            this.tabPageOutboundMaps.ResumeLayout(false);
            this.tabPageSequences.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            this.tabPageSettings.Text = Localization.Localizable.Controls.X12DialectSettingsEditor_tabPageSettings_Text;
            this.tabPageInboundMaps.Text = Localization.Localizable.Controls.X12DialectSettingsEditor_tabPageInboundMaps_Text;
            this.tabPageOutboundMaps.Text = Localization.Localizable.Controls.X12DialectSettingsEditor_tabPageOutboundMaps_Text;
            this.tabPageSequences.Text = Localization.Localizable.Controls.X12DialectSettingsEditor_tabPageSequences_Text;
        }
    }
}
