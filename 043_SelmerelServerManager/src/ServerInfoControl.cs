/*
 * A WinForms user control that shows a snapshot of one server: its identity, licensing, system
 * facts and resource counts. Assigning the ServerInfo property drives the display. A non-null
 * value is rendered into the labels by RefreshView and handed to the embedded license control,
 * while null clears only the license control. The two Detail buttons open a modal WPF table
 * dialog, built when clicked from whatever ServerInfo is held at that moment. LocalizeStrings also
 * writes captions into the value labels, so it has to run before a ServerInfo is assigned or the
 * rendered values are replaced.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
	public class ServerInfoControl : BaseUserControl
	{
		/// <summary>
		/// Backing field for ServerInfo; RefreshView and both Detail handlers read it through the
		/// property.
		/// </summary>
		private Selmerel.Core.ServerInfo _ServerInfo;
		/// <summary>
		/// InitializeComponent never assigns this container, so the null check in Dispose is what
		/// keeps Dispose from touching it.
		/// </summary>
		private IContainer components = null;

		private System.Windows.Forms.Panel panelServerInfo;
		private System.Windows.Forms.Panel panelLicensingInfo;
		private System.Windows.Forms.Panel panelServerSystemInfo;
		private System.Windows.Forms.Panel panelServerResourcesUsed;
		private System.Windows.Forms.GroupBox groupBoxServerInfo;
		private System.Windows.Forms.Label labelServiceName;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox groupBoxSystem;
		private System.Windows.Forms.GroupBox groupBoxResourcesUsed;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label labelMachineName;
		private System.Windows.Forms.Label labelVersion;
		private System.Windows.Forms.Label labelCpuCount;
		private System.Windows.Forms.Label labelOperatingSystem;
		private System.Windows.Forms.Label labelRunningJobs;
		private System.Windows.Forms.Label label20;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.Label labelThreadCount;
		private System.Windows.Forms.Label labellQueuedJobs;
		private System.Windows.Forms.Label labelDbConnections;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label labelUpTime;
		private System.Windows.Forms.Button buttonDbConnectionDetail;
		private System.Windows.Forms.GroupBox groupBoxLicensingInformation;
		private LicenseInfoControl licenseInfoControl1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label labelIs64Bit;
		private System.Windows.Forms.Label labelExceededLicense;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		private System.Windows.Forms.PictureBox pictureBoxWarn;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label1FileStreams;
		private System.Windows.Forms.Button buttonOpenFileDetail;
		private System.Windows.Forms.Label labelConnectionProtocol;
		private System.Windows.Forms.Label label21;
		private System.Windows.Forms.Label labelIsQAOrInstFlagOn;

		public ServerInfoControl()
		{
			InitializeComponent();

			// The warning icon is loaded only outside the designer, so design-time hosting never
			// calls the icon manager.
			if (!DesignMode)
			{
				pictureBoxWarn.Image = WinFormsIconManager.GetImage(Localizable.Images.Warning16);
			}
		}

		public Selmerel.Core.ServerInfo ServerInfo {
			get { return _ServerInfo; }
			set
			{
				// The field is stored before RefreshView runs because RefreshView reads the
				// property, not the value.
				_ServerInfo = value;

				if (_ServerInfo != null)
				{
					RefreshView();
					licenseInfoControl1.LicenseInfo = ServerInfo.LicenseInfo;
					licenseInfoControl1.DiagnosticInfo = ServerInfo.ProviderDiagnosticInfo;
				}
				else
				{
					// With null, RefreshView is skipped, so the labels keep showing the previously
					// assigned server's values; only the license view is cleared.
					licenseInfoControl1.LicenseInfo = null;
					licenseInfoControl1.DiagnosticInfo = null;
				}
			}
		}

		// renders the values of the server info object onto the UI
		void RefreshView()
		{
			labelServiceName.Text = ServerInfo.Name;
			labelVersion.Text = ServerInfo.Version;
			labelIs64Bit.Text = ServerInfo.Is64Bit ? "Yes" : "No";
			labelMachineName.Text = ServerInfo.Host;
			labelOperatingSystem.Text = ServerInfo.OperatingSystem;
			labelCpuCount.Text = ServerInfo.CPUCount.ToString();
			labelUpTime.Text = ServerInfo.UpTime.GetDisplayString();
			labelThreadCount.Text = ServerInfo.ThreadCount.ToString();
			labelDbConnections.Text = ServerInfo.DbConnections.ToString();
			labellQueuedJobs.Text = ServerInfo.QueuedJobs.ToString();
			labelRunningJobs.Text = ServerInfo.JobsRunning.ToString();
			label1FileStreams.Text = ServerInfo.FileStreams.ToString();
			flowLayoutPanel1.Visible = ServerInfo.CPUCountExceeded;
			// IsRestServer false shows "Remoting", and true shows "REST".
			labelConnectionProtocol.Text = ServerInfo.IsRestServer ? "" + "REST" + "" : "" + "Remoting" + "";
			labelIsQAOrInstFlagOn.Visible = ServerInfo.IsQaOrInstFlagOn;

			// The buttons are only ever disabled here and never re-enabled, so once disabled they
			// stay off for later assignments.
			if (IsServerDown())
			{
				buttonDbConnectionDetail.Enabled = false;
				buttonOpenFileDetail.Enabled = false;
			}
		}

		private void buttonDbConnectionDetail_Click(object sender, EventArgs e)
		{
			// The dialog is modal, so this handler blocks until it closes.
			var activeConnectionDetailForm = new ActiveConnectionDetailFormWPF();
			// The dialog (the WPF form) is modal. The table is built at click time from
			// the ServerInfo held then.
			activeConnectionDetailForm.SetData(ServerInfo.ActiveConnectionDetail.ToDataTable());
			activeConnectionDetailForm.ShowDialog();
		}

		private void buttonOpenFileDetail_Click(object sender, EventArgs e)
		{
			// Reuses the connection detail dialog type for open files, changing only its title.
			var activeConnectionDetailForm = new ActiveConnectionDetailFormWPF { Title = Localizable.Strings.OpenFileDetails };
			activeConnectionDetailForm.SetData(ServerInfo.OpenFileDetail.ToDataTable());
			activeConnectionDetailForm.ShowDialog();
		}

		/// <summary>
		/// Judges the server by the client's current server entry, not by the ServerInfo held here.
		/// A null at any link of the chain, or a null server name, counts as down.
		/// </summary>
		protected bool IsServerDown()
		{
			if (JaldaLinContext.Client.Servers?.Current?.ServerInfo?.ServerName == null)
			{
				return true;
			}

			return false;
		}

		protected override void LocalizeStrings()
		{
			// The base runs first, so the assignments below take effect after whatever it sets.
			base.LocalizeStrings();
			groupBoxServerInfo.Text = Localizable.Controls.ServerInfoControl_groupBoxServerInfo_Text;
			labelIs64Bit.Text = Localizable.Controls.ServerInfoControl_labelIs64Bit_Text;
			label2.Text = Localizable.Controls.ServerInfoControl_label2_Text;
			labelVersion.Text = Localizable.Controls.ServerInfoControl_labelVersion_Text;
			label3.Text = Localizable.Controls.ServerInfoControl_label3_Text;
			labelServiceName.Text = Localizable.Controls.ServerInfoControl_labelServiceName_Text;
			label1.Text = Localizable.Controls.ServerInfoControl_label1_Text;
			groupBoxLicensingInformation.Text = Localizable.Controls.ServerInfoControl_groupBoxLicensingInformation_Text;
			groupBoxSystem.Text = Localizable.Controls.ServerInfoControl_groupBoxSystem_Text;
			labelCpuCount.Text = Localizable.Controls.ServerInfoControl_labelCpuCount_Text;
			labelOperatingSystem.Text = Localizable.Controls.ServerInfoControl_labelOperatingSystem_Text;
			label7.Text = Localizable.Controls.ServerInfoControl_label7_Text;
			label6.Text = Localizable.Controls.ServerInfoControl_label6_Text;
			label5.Text = Localizable.Controls.ServerInfoControl_label5_Text;
			labelMachineName.Text = Localizable.Controls.ServerInfoControl_labelMachineName_Text;
			groupBoxResourcesUsed.Text = Localizable.Controls.ServerInfoControl_groupBoxResourcesUsed_Text;
			label14.Text = Localizable.Controls.ServerInfoControl_label4_Text;
			buttonDbConnectionDetail.Text = Localizable.Controls.ServerInfoControl_buttonDbConnectionDetail_Text;
			labelRunningJobs.Text = Localizable.Controls.ServerInfoControl_labelRunningJobs_Text;
			label20.Text = Localizable.Controls.ServerInfoControl_label20_Text;
			label17.Text = Localizable.Controls.ServerInfoControl_label17_Text;
			labelThreadCount.Text = Localizable.Controls.ServerInfoControl_labelThreadCount_Text;
			labellQueuedJobs.Text = Localizable.Controls.ServerInfoControl_labellQueuedJobs_Text;
			labelDbConnections.Text = Localizable.Controls.ServerInfoControl_labelDbConnections_Text;
			label13.Text = Localizable.Controls.ServerInfoControl_label13_Text;
			label14.Text = Localizable.Controls.ServerInfoControl_label14_Text;
			label15.Text = Localizable.Controls.ServerInfoControl_label15_Text;
			labelUpTime.Text = Localizable.Controls.ServerInfoControl_labelUpTime_Text;
			labelExceededLicense.Text = Localizable.Controls.ServerInfoControl_labelExceededLicense_Text;
			label21.Text = Localizable.Controls.ServerInfoControl_label21_Text;
		}

		/// <summary>
		/// components is disposed only on an explicit dispose, and the base is always called
		/// afterward.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds four Top-docked panels with layout suspended. They are added to Controls in
		/// reverse order because the last control added docks topmost, which puts server info at y
		/// 0, then licensing at 93, system at 298 and resources at 416. The warning row holds the
		/// icon and the red text that RefreshView toggles.
		/// </summary>
		private void InitializeComponent()
		{
            panelServerInfo = new Panel();
            groupBoxServerInfo = new GroupBox();
            labelIsQAOrInstFlagOn = new Label();
            labelConnectionProtocol = new Label();
            label21 = new Label();
            labelIs64Bit = new Label();
            label2 = new Label();
            labelVersion = new Label();
            label3 = new Label();
            labelServiceName = new Label();
            label1 = new Label();
            panelLicensingInfo = new Panel();
            groupBoxLicensingInformation = new GroupBox();
            licenseInfoControl1 = new LicenseInfoControl();
            panelServerSystemInfo = new Panel();
            groupBoxSystem = new GroupBox();
            flowLayoutPanel1 = new FlowLayoutPanel();
            pictureBoxWarn = new PictureBox();
            labelExceededLicense = new Label();
            labelCpuCount = new Label();
            labelOperatingSystem = new Label();
            label7 = new Label();
            label6 = new Label();
            label5 = new Label();
            labelMachineName = new Label();
            panelServerResourcesUsed = new Panel();
            groupBoxResourcesUsed = new GroupBox();
            buttonOpenFileDetail = new Button();
            label1FileStreams = new Label();
            label4 = new Label();
            buttonDbConnectionDetail = new Button();
            labelRunningJobs = new Label();
            label20 = new Label();
            label17 = new Label();
            labelThreadCount = new Label();
            labellQueuedJobs = new Label();
            labelDbConnections = new Label();
            label13 = new Label();
            label14 = new Label();
            label15 = new Label();
            labelUpTime = new Label();
            panelServerInfo.SuspendLayout();
            groupBoxServerInfo.SuspendLayout();
            panelLicensingInfo.SuspendLayout();
            groupBoxLicensingInformation.SuspendLayout();
            panelServerSystemInfo.SuspendLayout();
            groupBoxSystem.SuspendLayout();
            flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBoxWarn).BeginInit();
            panelServerResourcesUsed.SuspendLayout();
            groupBoxResourcesUsed.SuspendLayout();
            SuspendLayout();
            // 
            // panelServerInfo
            // 
            panelServerInfo.BackColor = SystemColors.Window;
            panelServerInfo.Controls.Add(groupBoxServerInfo);
            panelServerInfo.Dock = DockStyle.Top;
            panelServerInfo.Location = new Point(0, 0);
            panelServerInfo.Name = "panelServerInfo";
            panelServerInfo.Size = new Size(943, 93);
            panelServerInfo.TabIndex = 0;
            // 
            // groupBoxServerInfo
            // 
            groupBoxServerInfo.BackColor = SystemColors.Window;
            groupBoxServerInfo.Controls.Add(labelIsQAOrInstFlagOn);
            groupBoxServerInfo.Controls.Add(labelConnectionProtocol);
            groupBoxServerInfo.Controls.Add(label21);
            groupBoxServerInfo.Controls.Add(labelIs64Bit);
            groupBoxServerInfo.Controls.Add(label2);
            groupBoxServerInfo.Controls.Add(labelVersion);
            groupBoxServerInfo.Controls.Add(label3);
            groupBoxServerInfo.Controls.Add(labelServiceName);
            groupBoxServerInfo.Controls.Add(label1);
            groupBoxServerInfo.Dock = DockStyle.Fill;
            groupBoxServerInfo.Location = new Point(0, 0);
            groupBoxServerInfo.Name = "groupBoxServerInfo";
            groupBoxServerInfo.Size = new Size(943, 93);
            groupBoxServerInfo.TabIndex = 0;
            groupBoxServerInfo.TabStop = false;
            groupBoxServerInfo.Text = "Server Information";
            // 
            // labelIsQAOrInstFlagOn
            // 
            labelIsQAOrInstFlagOn.BackColor = SystemColors.Window;
            labelIsQAOrInstFlagOn.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelIsQAOrInstFlagOn.Location = new Point(734, 29);
            labelIsQAOrInstFlagOn.Name = "labelIsQAOrInstFlagOn";
            labelIsQAOrInstFlagOn.Size = new Size(203, 18);
            labelIsQAOrInstFlagOn.TabIndex = 22;
            labelIsQAOrInstFlagOn.Text = "QA or Instrumentation Flag is On";
            // 
            // labelConnectionProtocol
            // 
            labelConnectionProtocol.AutoSize = true;
            labelConnectionProtocol.BackColor = SystemColors.Window;
            labelConnectionProtocol.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelConnectionProtocol.ForeColor = SystemColors.ControlText;
            labelConnectionProtocol.Location = new Point(601, 59);
            labelConnectionProtocol.Name = "labelConnectionProtocol";
            labelConnectionProtocol.Size = new Size(19, 13);
            labelConnectionProtocol.TabIndex = 21;
            labelConnectionProtocol.Text = "...";
            // 
            // label21
            // 
            label21.BackColor = SystemColors.Window;
            label21.Location = new Point(454, 59);
            label21.Name = "label21";
            label21.Size = new Size(139, 17);
            label21.TabIndex = 20;
            label21.Text = "Connection Protocol:";
            // 
            // labelIs64Bit
            // 
            labelIs64Bit.AutoSize = true;
            labelIs64Bit.BackColor = SystemColors.Window;
            labelIs64Bit.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelIs64Bit.ForeColor = SystemColors.ControlText;
            labelIs64Bit.Location = new Point(601, 29);
            labelIs64Bit.Name = "labelIs64Bit";
            labelIs64Bit.Size = new Size(19, 13);
            labelIs64Bit.TabIndex = 19;
            labelIs64Bit.Text = "...";
            // 
            // label2
            // 
            label2.BackColor = SystemColors.Window;
            label2.Location = new Point(454, 30);
            label2.Name = "label2";
            label2.Size = new Size(139, 17);
            label2.TabIndex = 4;
            label2.Text = " 64 Bit:";
            // 
            // labelVersion
            // 
            labelVersion.AutoEllipsis = true;
            labelVersion.BackColor = SystemColors.Window;
            labelVersion.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelVersion.ForeColor = SystemColors.ControlText;
            labelVersion.Location = new Point(168, 59);
            labelVersion.Name = "labelVersion";
            labelVersion.Size = new Size(288, 14);
            labelVersion.TabIndex = 3;
            labelVersion.Text = "...";
            // 
            // label3
            // 
            label3.AutoEllipsis = true;
            label3.BackColor = SystemColors.Window;
            label3.Location = new Point(16, 59);
            label3.Name = "label3";
            label3.Size = new Size(146, 17);
            label3.TabIndex = 2;
            label3.Text = "Version:";
            // 
            // labelServiceName
            // 
            labelServiceName.AutoEllipsis = true;
            labelServiceName.BackColor = SystemColors.Window;
            labelServiceName.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelServiceName.ForeColor = SystemColors.ControlText;
            labelServiceName.Location = new Point(168, 29);
            labelServiceName.Name = "labelServiceName";
            labelServiceName.Size = new Size(288, 14);
            labelServiceName.TabIndex = 1;
            labelServiceName.Text = "...";
            // 
            // label1
            // 
            label1.AutoEllipsis = true;
            label1.BackColor = SystemColors.Window;
            label1.Location = new Point(16, 30);
            label1.Name = "label1";
            label1.Size = new Size(146, 17);
            label1.TabIndex = 0;
            label1.Text = "Service Name:";
            // 
            // panelLicensingInfo
            // 
            panelLicensingInfo.BackColor = SystemColors.Window;
            panelLicensingInfo.Controls.Add(groupBoxLicensingInformation);
            panelLicensingInfo.Dock = DockStyle.Top;
            panelLicensingInfo.Location = new Point(0, 93);
            panelLicensingInfo.Name = "panelLicensingInfo";
            panelLicensingInfo.Size = new Size(943, 205);
            panelLicensingInfo.TabIndex = 1;
            // 
            // groupBoxLicensingInformation
            // 
            groupBoxLicensingInformation.BackColor = SystemColors.Window;
            groupBoxLicensingInformation.Controls.Add(licenseInfoControl1);
            groupBoxLicensingInformation.Dock = DockStyle.Fill;
            groupBoxLicensingInformation.Location = new Point(0, 0);
            groupBoxLicensingInformation.Name = "groupBoxLicensingInformation";
            groupBoxLicensingInformation.Size = new Size(943, 205);
            groupBoxLicensingInformation.TabIndex = 0;
            groupBoxLicensingInformation.TabStop = false;
            groupBoxLicensingInformation.Text = "Licensing Information";
            // 
            // licenseInfoControl1
            // 
            licenseInfoControl1.AllowSkinning = true;
            licenseInfoControl1.ApplyControlFormatting = false;
            licenseInfoControl1.AutoScroll = true;
            licenseInfoControl1.BackColor = SystemColors.Window;
            licenseInfoControl1.DiagnosticInfo = null;
            licenseInfoControl1.Dock = DockStyle.Fill;
            licenseInfoControl1.LicenseInfo = null;
            licenseInfoControl1.Location = new Point(3, 16);
            licenseInfoControl1.Margin = new Padding(4);
            licenseInfoControl1.Name = "licenseInfoControl1";
            licenseInfoControl1.Size = new Size(937, 186);
            licenseInfoControl1.TabIndex = 1;
            // 
            // panelServerSystemInfo
            // 
            panelServerSystemInfo.BackColor = SystemColors.Window;
            panelServerSystemInfo.Controls.Add(groupBoxSystem);
            panelServerSystemInfo.Dock = DockStyle.Top;
            panelServerSystemInfo.Location = new Point(0, 298);
            panelServerSystemInfo.Name = "panelServerSystemInfo";
            panelServerSystemInfo.Size = new Size(943, 118);
            panelServerSystemInfo.TabIndex = 2;
            // 
            // groupBoxSystem
            // 
            groupBoxSystem.BackColor = SystemColors.Window;
            groupBoxSystem.Controls.Add(flowLayoutPanel1);
            groupBoxSystem.Controls.Add(labelCpuCount);
            groupBoxSystem.Controls.Add(labelOperatingSystem);
            groupBoxSystem.Controls.Add(label7);
            groupBoxSystem.Controls.Add(label6);
            groupBoxSystem.Controls.Add(label5);
            groupBoxSystem.Controls.Add(labelMachineName);
            groupBoxSystem.Dock = DockStyle.Fill;
            groupBoxSystem.Location = new Point(0, 0);
            groupBoxSystem.Name = "groupBoxSystem";
            groupBoxSystem.Size = new Size(943, 118);
            groupBoxSystem.TabIndex = 0;
            groupBoxSystem.TabStop = false;
            groupBoxSystem.Text = "System Information";
            // 
            // flowLayoutPanel1
            // 
            flowLayoutPanel1.AutoSize = true;
            flowLayoutPanel1.BackColor = SystemColors.Window;
            flowLayoutPanel1.Controls.Add(pictureBoxWarn);
            flowLayoutPanel1.Controls.Add(labelExceededLicense);
            flowLayoutPanel1.Location = new Point(223, 85);
            flowLayoutPanel1.Margin = new Padding(3, 3, 0, 0);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new Size(254, 26);
            flowLayoutPanel1.TabIndex = 9;
            // 
            // pictureBoxWarn
            // 
            pictureBoxWarn.Anchor = AnchorStyles.Left;
            pictureBoxWarn.BackColor = SystemColors.Window;
            pictureBoxWarn.Location = new Point(3, 3);
            pictureBoxWarn.Name = "pictureBoxWarn";
            pictureBoxWarn.Size = new Size(16, 16);
            pictureBoxWarn.TabIndex = 0;
            pictureBoxWarn.TabStop = false;
            // 
            // labelExceededLicense
            // 
            labelExceededLicense.Anchor = AnchorStyles.Left;
            labelExceededLicense.BackColor = SystemColors.Window;
            labelExceededLicense.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelExceededLicense.ForeColor = Color.Red;
            labelExceededLicense.Location = new Point(22, 2);
            labelExceededLicense.Margin = new Padding(0);
            labelExceededLicense.Name = "labelExceededLicense";
            labelExceededLicense.Size = new Size(227, 17);
            labelExceededLicense.TabIndex = 8;
            labelExceededLicense.Text = "Exceeds license limit!";
            labelExceededLicense.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // labelCpuCount
            // 
            labelCpuCount.AutoEllipsis = true;
            labelCpuCount.BackColor = SystemColors.Window;
            labelCpuCount.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelCpuCount.ForeColor = SystemColors.ControlText;
            labelCpuCount.Location = new Point(168, 89);
            labelCpuCount.Name = "labelCpuCount";
            labelCpuCount.Size = new Size(52, 14);
            labelCpuCount.TabIndex = 7;
            labelCpuCount.Text = "...";
            // 
            // labelOperatingSystem
            // 
            labelOperatingSystem.AutoEllipsis = true;
            labelOperatingSystem.BackColor = SystemColors.Window;
            labelOperatingSystem.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelOperatingSystem.ForeColor = SystemColors.ControlText;
            labelOperatingSystem.Location = new Point(168, 60);
            labelOperatingSystem.Name = "labelOperatingSystem";
            labelOperatingSystem.Size = new Size(535, 14);
            labelOperatingSystem.TabIndex = 6;
            labelOperatingSystem.Text = "...";
            // 
            // label7
            // 
            label7.AutoEllipsis = true;
            label7.BackColor = SystemColors.Window;
            label7.Location = new Point(16, 89);
            label7.Name = "label7";
            label7.Size = new Size(146, 17);
            label7.TabIndex = 5;
            label7.Text = "Number of CPUs";
            // 
            // label6
            // 
            label6.AutoEllipsis = true;
            label6.BackColor = SystemColors.Window;
            label6.Location = new Point(16, 60);
            label6.Name = "label6";
            label6.Size = new Size(146, 17);
            label6.TabIndex = 4;
            label6.Text = "Operating System:";
            // 
            // label5
            // 
            label5.AutoEllipsis = true;
            label5.BackColor = SystemColors.Window;
            label5.Location = new Point(16, 32);
            label5.Name = "label5";
            label5.Size = new Size(146, 17);
            label5.TabIndex = 3;
            label5.Text = "Machine Name:";
            // 
            // labelMachineName
            // 
            labelMachineName.AutoEllipsis = true;
            labelMachineName.BackColor = SystemColors.Window;
            labelMachineName.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelMachineName.ForeColor = SystemColors.ControlText;
            labelMachineName.Location = new Point(168, 32);
            labelMachineName.Name = "labelMachineName";
            labelMachineName.Size = new Size(535, 14);
            labelMachineName.TabIndex = 2;
            labelMachineName.Text = "...";
            // 
            // panelServerResourcesUsed
            // 
            panelServerResourcesUsed.BackColor = SystemColors.Window;
            panelServerResourcesUsed.Controls.Add(groupBoxResourcesUsed);
            panelServerResourcesUsed.Dock = DockStyle.Top;
            panelServerResourcesUsed.Location = new Point(0, 416);
            panelServerResourcesUsed.Name = "panelServerResourcesUsed";
            panelServerResourcesUsed.Size = new Size(943, 183);
            panelServerResourcesUsed.TabIndex = 3;
            // 
            // groupBoxResourcesUsed
            // 
            groupBoxResourcesUsed.BackColor = SystemColors.Window;
            groupBoxResourcesUsed.Controls.Add(buttonOpenFileDetail);
            groupBoxResourcesUsed.Controls.Add(label1FileStreams);
            groupBoxResourcesUsed.Controls.Add(label4);
            groupBoxResourcesUsed.Controls.Add(buttonDbConnectionDetail);
            groupBoxResourcesUsed.Controls.Add(labelRunningJobs);
            groupBoxResourcesUsed.Controls.Add(label20);
            groupBoxResourcesUsed.Controls.Add(label17);
            groupBoxResourcesUsed.Controls.Add(labelThreadCount);
            groupBoxResourcesUsed.Controls.Add(labellQueuedJobs);
            groupBoxResourcesUsed.Controls.Add(labelDbConnections);
            groupBoxResourcesUsed.Controls.Add(label13);
            groupBoxResourcesUsed.Controls.Add(label14);
            groupBoxResourcesUsed.Controls.Add(label15);
            groupBoxResourcesUsed.Controls.Add(labelUpTime);
            groupBoxResourcesUsed.Dock = DockStyle.Fill;
            groupBoxResourcesUsed.Location = new Point(0, 0);
            groupBoxResourcesUsed.Name = "groupBoxResourcesUsed";
            groupBoxResourcesUsed.Size = new Size(943, 183);
            groupBoxResourcesUsed.TabIndex = 0;
            groupBoxResourcesUsed.TabStop = false;
            groupBoxResourcesUsed.Text = "Server Snapshot";
            // 
            // buttonOpenFileDetail
            // 
            buttonOpenFileDetail.BackColor = SystemColors.Window;
            buttonOpenFileDetail.Location = new Point(326, 116);
            buttonOpenFileDetail.Name = "buttonOpenFileDetail";
            buttonOpenFileDetail.Size = new Size(75, 23);
            buttonOpenFileDetail.TabIndex = 31;
            buttonOpenFileDetail.Text = "Detail";
            buttonOpenFileDetail.UseVisualStyleBackColor = false;
            buttonOpenFileDetail.Click += buttonOpenFileDetail_Click;
            // 
            // label1FileStreams
            // 
            label1FileStreams.AutoEllipsis = true;
            label1FileStreams.BackColor = SystemColors.Window;
            label1FileStreams.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label1FileStreams.ForeColor = SystemColors.ControlText;
            label1FileStreams.Location = new Point(168, 121);
            label1FileStreams.Name = "label1FileStreams";
            label1FileStreams.Size = new Size(152, 14);
            label1FileStreams.TabIndex = 30;
            label1FileStreams.Text = "...";
            // 
            // label4
            // 
            label4.AutoEllipsis = true;
            label4.BackColor = SystemColors.Window;
            label4.Location = new Point(16, 121);
            label4.Name = "label4";
            label4.Size = new Size(146, 14);
            label4.TabIndex = 29;
            label4.Text = "File Streams";
            // 
            // buttonDbConnectionDetail
            // 
            buttonDbConnectionDetail.BackColor = SystemColors.Window;
            buttonDbConnectionDetail.Location = new Point(326, 54);
            buttonDbConnectionDetail.Name = "buttonDbConnectionDetail";
            buttonDbConnectionDetail.Size = new Size(75, 23);
            buttonDbConnectionDetail.TabIndex = 18;
            buttonDbConnectionDetail.Text = "Detail";
            buttonDbConnectionDetail.UseVisualStyleBackColor = false;
            buttonDbConnectionDetail.Click += buttonDbConnectionDetail_Click;
            // 
            // labelRunningJobs
            // 
            labelRunningJobs.AutoEllipsis = true;
            labelRunningJobs.BackColor = SystemColors.Window;
            labelRunningJobs.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelRunningJobs.ForeColor = SystemColors.ControlText;
            labelRunningJobs.Location = new Point(601, 58);
            labelRunningJobs.Name = "labelRunningJobs";
            labelRunningJobs.Size = new Size(102, 14);
            labelRunningJobs.TabIndex = 17;
            labelRunningJobs.Text = "...";
            // 
            // label20
            // 
            label20.AutoEllipsis = true;
            label20.BackColor = SystemColors.Window;
            label20.Location = new Point(454, 59);
            label20.Name = "label20";
            label20.Size = new Size(139, 14);
            label20.TabIndex = 16;
            label20.Text = "Running Jobs:";
            // 
            // label17
            // 
            label17.AutoEllipsis = true;
            label17.BackColor = SystemColors.Window;
            label17.Location = new Point(454, 32);
            label17.Name = "label17";
            label17.Size = new Size(139, 14);
            label17.TabIndex = 15;
            label17.Text = "Threads";
            // 
            // labelThreadCount
            // 
            labelThreadCount.AutoEllipsis = true;
            labelThreadCount.BackColor = SystemColors.Window;
            labelThreadCount.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelThreadCount.ForeColor = SystemColors.ControlText;
            labelThreadCount.Location = new Point(601, 31);
            labelThreadCount.Name = "labelThreadCount";
            labelThreadCount.Size = new Size(102, 14);
            labelThreadCount.TabIndex = 14;
            labelThreadCount.Text = "...";
            // 
            // labellQueuedJobs
            // 
            labellQueuedJobs.AutoEllipsis = true;
            labellQueuedJobs.BackColor = SystemColors.Window;
            labellQueuedJobs.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labellQueuedJobs.ForeColor = SystemColors.ControlText;
            labellQueuedJobs.Location = new Point(168, 88);
            labellQueuedJobs.Name = "labellQueuedJobs";
            labellQueuedJobs.Size = new Size(280, 14);
            labellQueuedJobs.TabIndex = 13;
            labellQueuedJobs.Text = "...";
            // 
            // labelDbConnections
            // 
            labelDbConnections.AutoEllipsis = true;
            labelDbConnections.BackColor = SystemColors.Window;
            labelDbConnections.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelDbConnections.ForeColor = SystemColors.ControlText;
            labelDbConnections.Location = new Point(168, 59);
            labelDbConnections.Name = "labelDbConnections";
            labelDbConnections.Size = new Size(152, 14);
            labelDbConnections.TabIndex = 12;
            labelDbConnections.Text = "...";
            // 
            // label13
            // 
            label13.AutoEllipsis = true;
            label13.BackColor = SystemColors.Window;
            label13.Location = new Point(16, 88);
            label13.Name = "label13";
            label13.Size = new Size(146, 14);
            label13.TabIndex = 11;
            label13.Text = "Queued Jobs:";
            // 
            // label14
            // 
            label14.AutoEllipsis = true;
            label14.BackColor = SystemColors.Window;
            label14.Location = new Point(16, 59);
            label14.Name = "label14";
            label14.Size = new Size(146, 14);
            label14.TabIndex = 10;
            label14.Text = "Database Connections";
            // 
            // label15
            // 
            label15.AutoEllipsis = true;
            label15.BackColor = SystemColors.Window;
            label15.Location = new Point(16, 31);
            label15.Name = "label15";
            label15.Size = new Size(146, 14);
            label15.TabIndex = 9;
            label15.Text = "Up Time:";
            // 
            // labelUpTime
            // 
            labelUpTime.AutoEllipsis = true;
            labelUpTime.BackColor = SystemColors.Window;
            labelUpTime.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelUpTime.ForeColor = SystemColors.ControlText;
            labelUpTime.Location = new Point(168, 31);
            labelUpTime.Name = "labelUpTime";
            labelUpTime.Size = new Size(280, 14);
            labelUpTime.TabIndex = 8;
            labelUpTime.Text = "...";
            // 
            // ServerInfoControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(panelServerResourcesUsed);
            Controls.Add(panelServerSystemInfo);
            Controls.Add(panelLicensingInfo);
            Controls.Add(panelServerInfo);
            Name = "ServerInfoControl";
            Size = new Size(943, 603);
            panelServerInfo.ResumeLayout(false);
            groupBoxServerInfo.ResumeLayout(false);
            groupBoxServerInfo.PerformLayout();
            panelLicensingInfo.ResumeLayout(false);
            groupBoxLicensingInformation.ResumeLayout(false);
            panelServerSystemInfo.ResumeLayout(false);
            groupBoxSystem.ResumeLayout(false);
            groupBoxSystem.PerformLayout();
            flowLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)pictureBoxWarn).EndInit();
            panelServerResourcesUsed.ResumeLayout(false);
            groupBoxResourcesUsed.ResumeLayout(false);
            ResumeLayout(false);

		}
	}
}
