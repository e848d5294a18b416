/*
 * Dialog for editing the users of a data model. The constructor hands the model to an embedded
 * editor control and replaces the designer title with one that includes the model's flow path. OK
 * saves the control's changes before running the base OK handling.
 */
using Selmerel.DataContracts;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager;

public class FormEditDataModelUsers : OKCancelDialogForm
{
	private EditDataModelUsers editUserRolesControl1;

	private System.ComponentModel.IContainer components;

	public FormEditDataModelUsers(DataModelConfigInfo datamodel)
	{
		InitializeComponent();
		editUserRolesControl1.dModel = datamodel;
		this.Text = "Edit Users for " + datamodel.FlowPath.Path;
	}

	protected override void bitmapButtonOK_Click(object sender, System.EventArgs e)
	{
		editUserRolesControl1.Save();
		base.bitmapButtonOK_Click(sender, e);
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
        this.editUserRolesControl1 = new Selmerel.ServerManager.EditDataModelUsers();
        this.panelBody.SuspendLayout();
        this.SuspendLayout();
        // 
        // panelBody
        // 
        this.panelBody.Controls.Add(this.editUserRolesControl1);
        this.panelBody.Margin = new System.Windows.Forms.Padding(5, 5, 5, 5);
        this.panelBody.Size = new System.Drawing.Size(767, 516);
        // 
        // editUserRolesControl1
        // 
        this.editUserRolesControl1.AutoScroll = true;
        this.editUserRolesControl1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.editUserRolesControl1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
        this.editUserRolesControl1.Location = new System.Drawing.Point(0, 0);
        this.editUserRolesControl1.Margin = new System.Windows.Forms.Padding(5, 5, 5, 5);
        this.editUserRolesControl1.MaximumSize = new System.Drawing.Size(761, 526);
        this.editUserRolesControl1.MinimumSize = new System.Drawing.Size(761, 526);
        this.editUserRolesControl1.Name = "editUserRolesControl1";
        this.editUserRolesControl1.Size = new System.Drawing.Size(761, 526);
        this.editUserRolesControl1.TabIndex = 0;
        // 
        // FormEditDataModelUsers
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(767, 544);
        this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
        this.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
        this.MaximumSize = new System.Drawing.Size(785, 591);
        this.MinimumSize = new System.Drawing.Size(785, 591);
        this.Name = "FormEditADMUsers";
        this.ShowCancel = true;
        this.ShowCustomButton = true;
        this.helpProvider.SetShowHelp(this, true);
        this.Text = "Edit ADM Users";
        this.panelBody.ResumeLayout(false);
        this.ResumeLayout(false);

    }
}
