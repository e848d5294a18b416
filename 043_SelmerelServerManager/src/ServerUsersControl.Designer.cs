namespace Selmerel.ServerManager
{
    using QuaneniaSoftware.UI.WinForms.Drawing;
    using Selmerel.IDE;

    partial class ServerUsersControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            var newMetroLightDataGridViewRenderer1 = new NewMetroLightBarRenderer();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            QuaneniaSoftware.UI.WinForms.Controls.Navigation.MetroLightNavigationBarRenderer metroLightNavigationBarRenderer1 = new QuaneniaSoftware.UI.WinForms.Controls.Navigation.MetroLightNavigationBarRenderer();
            this.groupBoxAuthorizedUsers = new System.Windows.Forms.GroupBox();
            this.groupBoxUserDetails = new System.Windows.Forms.GroupBox();
            this.textBoxUserName = new System.Windows.Forms.TextBox();
            this.groupBoxServerPermissions = new System.Windows.Forms.GroupBox();
            this.checkBoxStartJobs = new System.Windows.Forms.CheckBox();
            this.checkBoxDeleteLog = new System.Windows.Forms.CheckBox();
            this.groupBoxJobAutho = new System.Windows.Forms.GroupBox();
            this.labelCanCancelJobs = new System.Windows.Forms.Label();
            this.labelViewJobs = new System.Windows.Forms.Label();
            this.enumComboBoxCancelJobs = new Selmerel.WindowsControls.EnumComboBox();
            this.enumComboBoxViewJobs = new Selmerel.WindowsControls.EnumComboBox();
            this.labelUserId = new System.Windows.Forms.Label();
            this.checkBoxIsServerAdmin = new System.Windows.Forms.CheckBox();
            this.radioButtonIsUser = new System.Windows.Forms.RadioButton();
            this.radioButtonIsGroup = new System.Windows.Forms.RadioButton();
            this.textBoxDomain = new System.Windows.Forms.TextBox();
            this.labelDomain = new System.Windows.Forms.Label();
            this.panelToolbar = new System.Windows.Forms.Panel();
            this.toolBar = new Selmerel.IDE.SelmerelToolbar();
            this.panelTop = new System.Windows.Forms.Panel();
            this.radioButtonSpecifiedUsers = new System.Windows.Forms.RadioButton();
            this.radioButtonAllUsers = new System.Windows.Forms.RadioButton();
            this.dataGridViewUsers = new Selmerel.ServerManager.ServerUsersGrid();
            this.Domain = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UserId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnIsUserOrGroup = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ServerAdmin = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.CanSubmitJobs = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ViewJobs = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CancelJobs = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DeleteServerLog = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.navigationBarPanel = new Selmerel.IDE.SelmerelNavigationBarPanel();
            this.groupBoxAuthorizedUsers.SuspendLayout();
            this.groupBoxUserDetails.SuspendLayout();
            this.groupBoxServerPermissions.SuspendLayout();
            this.groupBoxJobAutho.SuspendLayout();
            this.panelToolbar.SuspendLayout();
            this.panelTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewUsers)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.navigationBarPanel)).BeginInit();
            this.navigationBarPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxAuthorizedUsers
            // 
            this.groupBoxAuthorizedUsers.BackColor = System.Drawing.SystemColors.Window;
            this.groupBoxAuthorizedUsers.Controls.Add(this.groupBoxUserDetails);
            this.groupBoxAuthorizedUsers.Controls.Add(this.panelToolbar);
            this.groupBoxAuthorizedUsers.Controls.Add(this.panelTop);
            this.groupBoxAuthorizedUsers.Controls.Add(this.dataGridViewUsers);
            this.groupBoxAuthorizedUsers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxAuthorizedUsers.Location = new System.Drawing.Point(1, 1);
            this.groupBoxAuthorizedUsers.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.groupBoxAuthorizedUsers.Name = "groupBoxAuthorizedUsers";
            this.groupBoxAuthorizedUsers.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.groupBoxAuthorizedUsers.Size = new System.Drawing.Size(960, 756);
            this.groupBoxAuthorizedUsers.TabIndex = 4;
            this.groupBoxAuthorizedUsers.TabStop = false;
            this.groupBoxAuthorizedUsers.Text = "Authorized Users";
            // 
            // groupBoxUserDetails
            // 
            this.groupBoxUserDetails.BackColor = System.Drawing.SystemColors.Window;
            this.groupBoxUserDetails.Controls.Add(this.textBoxUserName);
            this.groupBoxUserDetails.Controls.Add(this.groupBoxServerPermissions);
            this.groupBoxUserDetails.Controls.Add(this.groupBoxJobAutho);
            this.groupBoxUserDetails.Controls.Add(this.labelUserId);
            this.groupBoxUserDetails.Controls.Add(this.checkBoxIsServerAdmin);
            this.groupBoxUserDetails.Controls.Add(this.radioButtonIsUser);
            this.groupBoxUserDetails.Controls.Add(this.radioButtonIsGroup);
            this.groupBoxUserDetails.Controls.Add(this.textBoxDomain);
            this.groupBoxUserDetails.Controls.Add(this.labelDomain);
            this.groupBoxUserDetails.Location = new System.Drawing.Point(3, 486);
            this.groupBoxUserDetails.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.groupBoxUserDetails.Name = "groupBoxUserDetails";
            this.groupBoxUserDetails.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.groupBoxUserDetails.Size = new System.Drawing.Size(940, 259);
            this.groupBoxUserDetails.TabIndex = 6;
            this.groupBoxUserDetails.TabStop = false;
            this.groupBoxUserDetails.Text = "User Details";
            // 
            // textBoxUserName
            // 
            this.textBoxUserName.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxUserName.Location = new System.Drawing.Point(191, 101);
            this.textBoxUserName.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.textBoxUserName.Name = "textBoxUserName";
            this.textBoxUserName.Size = new System.Drawing.Size(264, 26);
            this.textBoxUserName.TabIndex = 4;
            this.textBoxUserName.TextChanged += new System.EventHandler(this.textBoxUserName_TextChanged);
            // 
            // groupBoxServerPermissions
            // 
            this.groupBoxServerPermissions.BackColor = System.Drawing.SystemColors.Window;
            this.groupBoxServerPermissions.Controls.Add(this.checkBoxStartJobs);
            this.groupBoxServerPermissions.Controls.Add(this.checkBoxDeleteLog);
            this.groupBoxServerPermissions.Location = new System.Drawing.Point(474, 140);
            this.groupBoxServerPermissions.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.groupBoxServerPermissions.Name = "groupBoxServerPermissions";
            this.groupBoxServerPermissions.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.groupBoxServerPermissions.Size = new System.Drawing.Size(443, 109);
            this.groupBoxServerPermissions.TabIndex = 19;
            this.groupBoxServerPermissions.TabStop = false;
            this.groupBoxServerPermissions.Text = "Server Permissions";
            // 
            // checkBoxStartJobs
            // 
            this.checkBoxStartJobs.AutoEllipsis = true;
            this.checkBoxStartJobs.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxStartJobs.Location = new System.Drawing.Point(27, 34);
            this.checkBoxStartJobs.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.checkBoxStartJobs.Name = "checkBoxStartJobs";
            this.checkBoxStartJobs.Size = new System.Drawing.Size(407, 26);
            this.checkBoxStartJobs.TabIndex = 8;
            this.checkBoxStartJobs.Text = "Can Submit Jobs on the Server";
            this.checkBoxStartJobs.UseVisualStyleBackColor = false;
            this.checkBoxStartJobs.CheckedChanged += new System.EventHandler(this.checkBoxStartJobs_CheckedChanged);
            // 
            // checkBoxDeleteLog
            // 
            this.checkBoxDeleteLog.AutoEllipsis = true;
            this.checkBoxDeleteLog.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxDeleteLog.Location = new System.Drawing.Point(27, 72);
            this.checkBoxDeleteLog.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.checkBoxDeleteLog.Name = "checkBoxDeleteLog";
            this.checkBoxDeleteLog.Size = new System.Drawing.Size(407, 26);
            this.checkBoxDeleteLog.TabIndex = 9;
            this.checkBoxDeleteLog.Text = "Can Delete Server Log";
            this.checkBoxDeleteLog.UseVisualStyleBackColor = false;
            this.checkBoxDeleteLog.CheckedChanged += new System.EventHandler(this.checkBoxDeleteLog_CheckedChanged);
            // 
            // groupBoxJobAutho
            // 
            this.groupBoxJobAutho.BackColor = System.Drawing.SystemColors.Window;
            this.groupBoxJobAutho.Controls.Add(this.labelCanCancelJobs);
            this.groupBoxJobAutho.Controls.Add(this.labelViewJobs);
            this.groupBoxJobAutho.Controls.Add(this.enumComboBoxCancelJobs);
            this.groupBoxJobAutho.Controls.Add(this.enumComboBoxViewJobs);
            this.groupBoxJobAutho.Location = new System.Drawing.Point(17, 140);
            this.groupBoxJobAutho.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.groupBoxJobAutho.Name = "groupBoxJobAutho";
            this.groupBoxJobAutho.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.groupBoxJobAutho.Size = new System.Drawing.Size(448, 109);
            this.groupBoxJobAutho.TabIndex = 18;
            this.groupBoxJobAutho.TabStop = false;
            this.groupBoxJobAutho.Text = "Job Authorization";
            // 
            // labelCanCancelJobs
            // 
            this.labelCanCancelJobs.AutoEllipsis = true;
            this.labelCanCancelJobs.BackColor = System.Drawing.SystemColors.Window;
            this.labelCanCancelJobs.Location = new System.Drawing.Point(9, 28);
            this.labelCanCancelJobs.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelCanCancelJobs.Name = "labelCanCancelJobs";
            this.labelCanCancelJobs.Size = new System.Drawing.Size(241, 26);
            this.labelCanCancelJobs.TabIndex = 13;
            this.labelCanCancelJobs.Text = "Can Cancel Jobs:";
            // 
            // labelViewJobs
            // 
            this.labelViewJobs.AutoEllipsis = true;
            this.labelViewJobs.BackColor = System.Drawing.SystemColors.Window;
            this.labelViewJobs.Location = new System.Drawing.Point(9, 66);
            this.labelViewJobs.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelViewJobs.Name = "labelViewJobs";
            this.labelViewJobs.Size = new System.Drawing.Size(241, 26);
            this.labelViewJobs.TabIndex = 14;
            this.labelViewJobs.Text = "Can View Jobs :";
            // 
            // enumComboBoxCancelJobs
            // 
            this.enumComboBoxCancelJobs.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.enumComboBoxCancelJobs.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.enumComboBoxCancelJobs.BackColor = System.Drawing.SystemColors.Window;
            this.enumComboBoxCancelJobs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.enumComboBoxCancelJobs.FormattingEnabled = true;
            this.enumComboBoxCancelJobs.Location = new System.Drawing.Point(259, 24);
            this.enumComboBoxCancelJobs.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.enumComboBoxCancelJobs.Name = "enumComboBoxCancelJobs";
            this.enumComboBoxCancelJobs.Size = new System.Drawing.Size(180, 28);
            this.enumComboBoxCancelJobs.TabIndex = 6;
            this.enumComboBoxCancelJobs.SelectedIndexChanged += new System.EventHandler(this.enumComboBoxCancelJobs_SelectedIndexChanged);
            // 
            // enumComboBoxViewJobs
            // 
            this.enumComboBoxViewJobs.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.enumComboBoxViewJobs.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.enumComboBoxViewJobs.BackColor = System.Drawing.SystemColors.Window;
            this.enumComboBoxViewJobs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.enumComboBoxViewJobs.FormattingEnabled = true;
            this.enumComboBoxViewJobs.Location = new System.Drawing.Point(259, 62);
            this.enumComboBoxViewJobs.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.enumComboBoxViewJobs.Name = "enumComboBoxViewJobs";
            this.enumComboBoxViewJobs.Size = new System.Drawing.Size(180, 28);
            this.enumComboBoxViewJobs.TabIndex = 7;
            this.enumComboBoxViewJobs.SelectedIndexChanged += new System.EventHandler(this.enumComboBoxViewJobs_SelectedIndexChanged);
            // 
            // labelUserId
            // 
            this.labelUserId.AutoEllipsis = true;
            this.labelUserId.BackColor = System.Drawing.SystemColors.Window;
            this.labelUserId.Location = new System.Drawing.Point(12, 105);
            this.labelUserId.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelUserId.Name = "labelUserId";
            this.labelUserId.Size = new System.Drawing.Size(170, 26);
            this.labelUserId.TabIndex = 12;
            this.labelUserId.Text = "User Name:";
            // 
            // checkBoxIsServerAdmin
            // 
            this.checkBoxIsServerAdmin.AutoSize = true;
            this.checkBoxIsServerAdmin.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxIsServerAdmin.Location = new System.Drawing.Point(474, 105);
            this.checkBoxIsServerAdmin.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.checkBoxIsServerAdmin.Name = "checkBoxIsServerAdmin";
            this.checkBoxIsServerAdmin.Size = new System.Drawing.Size(130, 24);
            this.checkBoxIsServerAdmin.TabIndex = 5;
            this.checkBoxIsServerAdmin.Text = "Server Admin";
            this.checkBoxIsServerAdmin.UseVisualStyleBackColor = false;
            this.checkBoxIsServerAdmin.CheckedChanged += new System.EventHandler(this.checkBoxIsServerAdmin_CheckedChanged);
            // 
            // radioButtonIsUser
            // 
            this.radioButtonIsUser.AutoEllipsis = true;
            this.radioButtonIsUser.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonIsUser.Checked = true;
            this.radioButtonIsUser.Location = new System.Drawing.Point(17, 25);
            this.radioButtonIsUser.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.radioButtonIsUser.Name = "radioButtonIsUser";
            this.radioButtonIsUser.Size = new System.Drawing.Size(165, 26);
            this.radioButtonIsUser.TabIndex = 1;
            this.radioButtonIsUser.TabStop = true;
            this.radioButtonIsUser.Text = "Is User";
            this.radioButtonIsUser.UseVisualStyleBackColor = false;
            // 
            // radioButtonIsGroup
            // 
            this.radioButtonIsGroup.AutoEllipsis = true;
            this.radioButtonIsGroup.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonIsGroup.Location = new System.Drawing.Point(191, 25);
            this.radioButtonIsGroup.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.radioButtonIsGroup.Name = "radioButtonIsGroup";
            this.radioButtonIsGroup.Size = new System.Drawing.Size(264, 26);
            this.radioButtonIsGroup.TabIndex = 2;
            this.radioButtonIsGroup.Text = "Is Group";
            this.radioButtonIsGroup.UseVisualStyleBackColor = false;
            this.radioButtonIsGroup.CheckedChanged += new System.EventHandler(this.radioButtonIsGroup_CheckedChanged);
            // 
            // textBoxDomain
            // 
            this.textBoxDomain.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxDomain.Location = new System.Drawing.Point(191, 62);
            this.textBoxDomain.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.textBoxDomain.Name = "textBoxDomain";
            this.textBoxDomain.Size = new System.Drawing.Size(264, 26);
            this.textBoxDomain.TabIndex = 3;
            this.textBoxDomain.TextChanged += new System.EventHandler(this.textBoxDomain_TextChanged);
            // 
            // labelDomain
            // 
            this.labelDomain.AutoEllipsis = true;
            this.labelDomain.BackColor = System.Drawing.SystemColors.Window;
            this.labelDomain.Location = new System.Drawing.Point(12, 66);
            this.labelDomain.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelDomain.Name = "labelDomain";
            this.labelDomain.Size = new System.Drawing.Size(170, 26);
            this.labelDomain.TabIndex = 0;
            this.labelDomain.Text = "Domain:";
            // 
            // panelToolbar
            // 
            this.panelToolbar.BackColor = System.Drawing.SystemColors.Window;
            this.panelToolbar.Controls.Add(this.toolBar);
            this.panelToolbar.Location = new System.Drawing.Point(3, 446);
            this.panelToolbar.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.panelToolbar.Name = "panelToolbar";
            this.panelToolbar.Size = new System.Drawing.Size(958, 40);
            this.panelToolbar.TabIndex = 6;
            // 
            // toolBar
            // 
            this.toolBar.BackColor = System.Drawing.SystemColors.Window;
            this.toolBar.Location = new System.Drawing.Point(0, 0);
            this.toolBar.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.toolBar.Name = "toolBar";
            newMetroLightDataGridViewRenderer1.BarDefaultFont = new System.Drawing.Font("Segoe UI", 9F);
            newMetroLightDataGridViewRenderer1.DecorationDarkColor = System.Drawing.Color.FromArgb(213, 218, 223);
            newMetroLightDataGridViewRenderer1.DecorationLightColor = System.Drawing.Color.FromArgb(244, 247, 249);
            newMetroLightDataGridViewRenderer1.DockableToolBarDockedPadding = new QuaneniaSoftware.UI.WinForms.Drawing.Padding(5);
            newMetroLightDataGridViewRenderer1.DockableToolBarFloatingPadding = new QuaneniaSoftware.UI.WinForms.Drawing.Padding(5);
            newMetroLightDataGridViewRenderer1.DockableToolBarFloatingTitleBarPadding = new QuaneniaSoftware.UI.WinForms.Drawing.Padding(5);
            newMetroLightDataGridViewRenderer1.DockAreaBackgroundFill = new SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            newMetroLightDataGridViewRenderer1.MenuDefaultAddRemoveButtonsColumnBackgroundFill = new SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            newMetroLightDataGridViewRenderer1.MenuDefaultBackgroundFill = new SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            newMetroLightDataGridViewRenderer1.MenuDefaultBorder = new SimpleBorder(SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            newMetroLightDataGridViewRenderer1.MenuDefaultCommandLinkCheckedBackgroundFill = new SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            newMetroLightDataGridViewRenderer1.MenuDefaultCommandLinkCheckedBorder = new SimpleBorder(SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            newMetroLightDataGridViewRenderer1.MenuDefaultCommandLinkHotBackgroundFill = new SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            newMetroLightDataGridViewRenderer1.MenuDefaultCommandLinkHotBorder = new SimpleBorder(SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            newMetroLightDataGridViewRenderer1.MenuDefaultCommandLinkHotPressedBackgroundFill = new SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            newMetroLightDataGridViewRenderer1.MenuDefaultCommandLinkHotPressedBorder = new SimpleBorder(SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            newMetroLightDataGridViewRenderer1.MenuDefaultImageColumnBackgroundFill = new SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            newMetroLightDataGridViewRenderer1.MenuDefaultLabelLinkBackgroundFill = new SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            newMetroLightDataGridViewRenderer1.ToolBarDefaultBackgroundFill = new SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            newMetroLightDataGridViewRenderer1.ToolBarDefaultCommandLinkCheckedBackgroundFill = new SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            newMetroLightDataGridViewRenderer1.ToolBarDefaultCommandLinkCheckedBorder = new SimpleBorder(SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            newMetroLightDataGridViewRenderer1.ToolBarDefaultCommandLinkHotBackgroundFill = new SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            newMetroLightDataGridViewRenderer1.ToolBarDefaultCommandLinkHotBorder = new SimpleBorder(SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            newMetroLightDataGridViewRenderer1.ToolBarDefaultCommandLinkHotPressedBackgroundFill = new SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            newMetroLightDataGridViewRenderer1.ToolBarDefaultCommandLinkHotPressedBorder = new SimpleBorder(SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            newMetroLightDataGridViewRenderer1.ToolBarDefaultCommandLinkSelectedBackgroundFill = new SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            newMetroLightDataGridViewRenderer1.ToolBarDefaultCommandLinkSelectedBorder = new SimpleBorder(SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            newMetroLightDataGridViewRenderer1.ToolBarDefaultFloatingBackColor = System.Drawing.Color.FromArgb(225, 234, 240);
            newMetroLightDataGridViewRenderer1.ToolBarDefaultFloatingBorder = new SimpleBorder((SimpleBorderStyle)3, System.Drawing.Color.FromArgb(213, 218, 223));
            newMetroLightDataGridViewRenderer1.ToolBarDefaultFloatingTitleBarBackgroundFill = new SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            newMetroLightDataGridViewRenderer1.ToolBarDefaultFloatingTitleBarFont = new System.Drawing.Font("Segoe UI", 9F);
            newMetroLightDataGridViewRenderer1.ToolBarDefaultOptionsButtonBackgroundFill = new SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            newMetroLightDataGridViewRenderer1.ToolBarDefaultOptionsButtonHotBackgroundFill = new SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            newMetroLightDataGridViewRenderer1.ToolBarDefaultOptionsButtonPressedBackgroundFill = new SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            newMetroLightDataGridViewRenderer1.ToolBarImageMargin = 5;
            this.toolBar.Renderer = newMetroLightDataGridViewRenderer1;
            this.toolBar.Size = new System.Drawing.Size(112, 30);
            this.toolBar.TabIndex = 5;
            this.toolBar.Text = "toolBar1";
            // 
            // panelTop
            // 
            this.panelTop.BackColor = System.Drawing.SystemColors.Window;
            this.panelTop.Controls.Add(this.radioButtonSpecifiedUsers);
            this.panelTop.Controls.Add(this.radioButtonAllUsers);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(4, 24);
            this.panelTop.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(952, 35);
            this.panelTop.TabIndex = 5;
            // 
            // radioButtonSpecifiedUsers
            // 
            this.radioButtonSpecifiedUsers.AutoEllipsis = true;
            this.radioButtonSpecifiedUsers.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonSpecifiedUsers.Location = new System.Drawing.Point(356, 4);
            this.radioButtonSpecifiedUsers.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.radioButtonSpecifiedUsers.Name = "radioButtonSpecifiedUsers";
            this.radioButtonSpecifiedUsers.Size = new System.Drawing.Size(560, 26);
            this.radioButtonSpecifiedUsers.TabIndex = 2;
            this.radioButtonSpecifiedUsers.TabStop = true;
            this.radioButtonSpecifiedUsers.Text = "Specified Users";
            this.radioButtonSpecifiedUsers.UseVisualStyleBackColor = false;
            // 
            // radioButtonAllUsers
            // 
            this.radioButtonAllUsers.AutoEllipsis = true;
            this.radioButtonAllUsers.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonAllUsers.Location = new System.Drawing.Point(16, 5);
            this.radioButtonAllUsers.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.radioButtonAllUsers.Name = "radioButtonAllUsers";
            this.radioButtonAllUsers.Size = new System.Drawing.Size(331, 26);
            this.radioButtonAllUsers.TabIndex = 0;
            this.radioButtonAllUsers.TabStop = true;
            this.radioButtonAllUsers.Text = "All Users";
            this.radioButtonAllUsers.UseVisualStyleBackColor = false;
            this.radioButtonAllUsers.CheckedChanged += new System.EventHandler(this.radioButtonAllUsers_CheckedChanged);
            // 
            // dataGridViewUsers
            // 
            this.dataGridViewUsers.AllowUserToAddRows = false;
            this.dataGridViewUsers.AllowUserToDeleteRows = false;
            this.dataGridViewUsers.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.dataGridViewUsers.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewUsers.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridViewUsers.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridViewUsers.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridViewUsers.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewUsers.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridViewUsers.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewUsers.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Domain,
            this.UserId,
            this.ColumnIsUserOrGroup,
            this.ServerAdmin,
            this.CanSubmitJobs,
            this.ViewJobs,
            this.CancelJobs,
            this.DeleteServerLog});
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            dataGridViewCellStyle3.NullValue = null;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewUsers.DefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridViewUsers.DisplayDeleteCommand = true;
            this.dataGridViewUsers.DisplayNullValues = false;
            this.dataGridViewUsers.DisplayRowNumbers = false;
            this.dataGridViewUsers.GridColor = System.Drawing.Color.LightGray;
            this.dataGridViewUsers.Location = new System.Drawing.Point(4, 69);
            this.dataGridViewUsers.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.dataGridViewUsers.MRUTag = null;
            this.dataGridViewUsers.Name = "dataGridViewUsers";
            this.dataGridViewUsers.ReadOnly = true;
            this.dataGridViewUsers.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewUsers.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridViewUsers.RowHeadersVisible = false;
            this.dataGridViewUsers.RowHeadersWidth = 38;
            this.dataGridViewUsers.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewUsers.ServerUsers = null;
            this.dataGridViewUsers.ShowCellToolTips = false;
            this.dataGridViewUsers.Size = new System.Drawing.Size(940, 368);
            this.dataGridViewUsers.TabIndex = 3;
            // 
            // Domain
            // 
            this.Domain.HeaderText = "Domain";
            this.Domain.Name = "Domain";
            this.Domain.ReadOnly = true;
            this.Domain.Width = 103;
            // 
            // UserId
            // 
            this.UserId.HeaderText = "Id";
            this.UserId.Name = "UserId";
            this.UserId.ReadOnly = true;
            this.UserId.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.UserId.Width = 58;
            // 
            // ColumnIsUserOrGroup
            // 
            this.ColumnIsUserOrGroup.HeaderText = "Type";
            this.ColumnIsUserOrGroup.Name = "ColumnIsUserOrGroup";
            this.ColumnIsUserOrGroup.ReadOnly = true;
            this.ColumnIsUserOrGroup.Width = 81;
            // 
            // ServerAdmin
            // 
            this.ServerAdmin.HeaderText = "Server Admin";
            this.ServerAdmin.Name = "ServerAdmin";
            this.ServerAdmin.ReadOnly = true;
            this.ServerAdmin.Width = 116;
            // 
            // CanSubmitJobs
            // 
            this.CanSubmitJobs.HeaderText = "Submit Jobs";
            this.CanSubmitJobs.Name = "CanSubmitJobs";
            this.CanSubmitJobs.ReadOnly = true;
            this.CanSubmitJobs.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.CanSubmitJobs.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.CanSubmitJobs.Width = 138;
            // 
            // ViewJobs
            // 
            this.ViewJobs.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.ViewJobs.HeaderText = "View Jobs";
            this.ViewJobs.Name = "ViewJobs";
            this.ViewJobs.ReadOnly = true;
            this.ViewJobs.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ViewJobs.Width = 90;
            // 
            // CancelJobs
            // 
            this.CancelJobs.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.CancelJobs.HeaderText = "Cancel Jobs";
            this.CancelJobs.Name = "CancelJobs";
            this.CancelJobs.ReadOnly = true;
            this.CancelJobs.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.CancelJobs.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.CancelJobs.Width = 90;
            // 
            // DeleteServerLog
            // 
            this.DeleteServerLog.HeaderText = "Delete Log";
            this.DeleteServerLog.Name = "DeleteServerLog";
            this.DeleteServerLog.ReadOnly = true;
            this.DeleteServerLog.Width = 97;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.HeaderText = "User Id";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.Width = 66;
            // 
            // navigationBarPanel
            // 
            this.navigationBarPanel.BackColor = System.Drawing.SystemColors.Window;
            this.navigationBarPanel.Controls.Add(this.groupBoxAuthorizedUsers);
            this.navigationBarPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.navigationBarPanel.Location = new System.Drawing.Point(0, 0);
            this.navigationBarPanel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.navigationBarPanel.Name = "navigationBarPanel";
            metroLightNavigationBarRenderer1.NavigationBarBorder = new SimpleBorder(SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            metroLightNavigationBarRenderer1.NavigationBarHeaderBackgroundFill = new SolidColorBackgroundFill(System.Drawing.Color.FromArgb(225, 234, 240));
            metroLightNavigationBarRenderer1.NavigationBarHeaderFont = new System.Drawing.Font("Segoe UI", 9F);
            metroLightNavigationBarRenderer1.NavigationBarHeaderPadding = 7;
            metroLightNavigationBarRenderer1.NavigationBarPanelBackgroundFill = new SolidColorBackgroundFill(System.Drawing.Color.White);
            metroLightNavigationBarRenderer1.NavigationBarSplitterBackgroundFill = new SolidColorBackgroundFill(System.Drawing.Color.FromArgb(225, 234, 240));
            metroLightNavigationBarRenderer1.NavigationBarSplitterDecorationBackBackgroundFill = new SolidColorBackgroundFill(System.Drawing.Color.FromArgb(225, 234, 240));
            metroLightNavigationBarRenderer1.NavigationBarSplitterDecorationForeBackgroundFill = new SolidColorBackgroundFill(System.Drawing.Color.FromArgb(225, 234, 240));
            metroLightNavigationBarRenderer1.NavigationBarSubHeaderBackgroundFill = new SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            metroLightNavigationBarRenderer1.NavigationBarSubHeaderFont = new System.Drawing.Font("Segoe UI", 9F);
            metroLightNavigationBarRenderer1.NavigationPaneDefaultBackgroundFill = new SolidColorBackgroundFill(System.Drawing.Color.White);
            metroLightNavigationBarRenderer1.NavigationPaneDefaultButtonBackgroundFill = new SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            metroLightNavigationBarRenderer1.NavigationPaneDefaultButtonFont = new System.Drawing.Font("Segoe UI", 9F);
            this.navigationBarPanel.Renderer = metroLightNavigationBarRenderer1;
            this.navigationBarPanel.Size = new System.Drawing.Size(962, 758);
            this.navigationBarPanel.TabIndex = 5;
            this.navigationBarPanel.Text = "navigationBarPanel";
            // 
            // ServerUsersControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.navigationBarPanel);
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "ServerUsersControl";
            this.Size = new System.Drawing.Size(962, 758);
            this.groupBoxAuthorizedUsers.ResumeLayout(false);
            this.groupBoxUserDetails.ResumeLayout(false);
            this.groupBoxUserDetails.PerformLayout();
            this.groupBoxServerPermissions.ResumeLayout(false);
            this.groupBoxJobAutho.ResumeLayout(false);
            this.panelToolbar.ResumeLayout(false);
            this.panelTop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewUsers)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.navigationBarPanel)).EndInit();
            this.navigationBarPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridViewTextBoxColumn CancelJobs;
        private System.Windows.Forms.DataGridViewCheckBoxColumn CanSubmitJobs;
        private System.Windows.Forms.CheckBox checkBoxDeleteLog;
        private System.Windows.Forms.CheckBox checkBoxIsServerAdmin;
        private System.Windows.Forms.CheckBox checkBoxStartJobs;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnIsUserOrGroup;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private ServerUsersGrid dataGridViewUsers;
        private System.Windows.Forms.DataGridViewCheckBoxColumn DeleteServerLog;
        private System.Windows.Forms.DataGridViewTextBoxColumn Domain;
        private Selmerel.WindowsControls.EnumComboBox enumComboBoxCancelJobs;
        private Selmerel.WindowsControls.EnumComboBox enumComboBoxViewJobs;
        private System.Windows.Forms.GroupBox groupBoxAuthorizedUsers;
        private System.Windows.Forms.GroupBox groupBoxJobAutho;
        private System.Windows.Forms.GroupBox groupBoxServerPermissions;
        private System.Windows.Forms.GroupBox groupBoxUserDetails;
        private System.Windows.Forms.Label labelCanCancelJobs;
        private System.Windows.Forms.Label labelDomain;
        private System.Windows.Forms.Label labelUserId;
        private System.Windows.Forms.Label labelViewJobs;
        private SelmerelNavigationBarPanel navigationBarPanel;
        private System.Windows.Forms.Panel panelToolbar;
        private System.Windows.Forms.Panel panelTop;
        private System.Windows.Forms.RadioButton radioButtonAllUsers;
        private System.Windows.Forms.RadioButton radioButtonIsGroup;
        private System.Windows.Forms.RadioButton radioButtonIsUser;
        private System.Windows.Forms.RadioButton radioButtonSpecifiedUsers;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ServerAdmin;
        private System.Windows.Forms.TextBox textBoxDomain;
        private System.Windows.Forms.TextBox textBoxUserName;
        private SelmerelToolbar toolBar;
        private System.Windows.Forms.DataGridViewTextBoxColumn UserId;
        private System.Windows.Forms.DataGridViewTextBoxColumn ViewJobs;
    }
}
