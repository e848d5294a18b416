/*
 * Hosts a role list control that fills the window and, when ShowDataAsync is called, loads that
 * list for the window's cluster.
 */
using System.ComponentModel;
using System.Threading.Tasks;

namespace Selmerel.ServerManager;

public class DocumentWindowRoles : DocumentWindowServerBase, IClusterWindow
{
	private IContainer components;

	private RoleListManagementControl roleListManagementControl1;

	public DocumentWindowRoles()
	{
		InitializeComponent();
	}

	public async Task ShowDataAsync()
	{
		// Copied before loading so the control uses this window's cluster rather than the null
		// that InitializeComponent assigns.
		roleListManagementControl1.ClusterInfo = ClusterInfo;
		await roleListManagementControl1.LoadListAndRefreshAsync();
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
		roleListManagementControl1 = new RoleListManagementControl();
		base.SuspendLayout();
		selmerelToolbarMesg.Location = new System.Drawing.Point(0, 521);
		selmerelToolbarMesg.Size = new System.Drawing.Size(624, 23);
		roleListManagementControl1.ClusterInfo = null;
		roleListManagementControl1.Dock = System.Windows.Forms.DockStyle.Fill;
		roleListManagementControl1.Location = new System.Drawing.Point(0, 0);
		roleListManagementControl1.Name = "roleListManagementControl1";
		roleListManagementControl1.Role = null;
		roleListManagementControl1.Size = new System.Drawing.Size(624, 521);
		roleListManagementControl1.TabIndex = 1;
		base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
		base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		base.Controls.Add(roleListManagementControl1);
		base.Name = "DocumentWindowRoles";
		base.Size = new System.Drawing.Size(624, 544);
		base.Text = "Role Management";
		base.ToolTipText = "Role Management";
		base.Controls.SetChildIndex(selmerelToolbarMesg, 0);
		base.Controls.SetChildIndex(roleListManagementControl1, 0);
		base.ResumeLayout(false);
	}
}
