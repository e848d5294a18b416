/*
 * Modal dialog that hosts a TableSelection control filling the body panel above the inherited
 * OK/Cancel buttons. Its SelectedTables and DbInfo properties read and write straight through to
 * that control.
 */
using System.Windows.Forms;
using Selmerel.Localization;

namespace Selmerel.QueryEditor;

using Selmerel.WindowsControls;
using Selmerel.Core;

public class FormTableSelection : OKCancelDialogForm
{
	private System.ComponentModel.IContainer components;
	private Selmerel.WindowsControls.TableSelection tableSelection;

	public FormTableSelection()
	{
		InitializeComponent();
	}

	public TableInfoList SelectedTables
	{
		get => tableSelection.SelectedTables;
		set
		{
			// A null assignment is replaced by an empty TableInfoList, so the control never
			// receives null.
			if (value == null)
			{
				tableSelection.SelectedTables = new TableInfoList();
			}
			else
			{
				tableSelection.SelectedTables = value;
			}
		}
	}

	public DatabaseInfo DbInfo
	{
		get => tableSelection.DbInfo;
		set => tableSelection.DbInfo = value;
	}

	protected override void LocalizeStrings()
	{
		base.LocalizeStrings();
		Text = Localizable.Controls.FormTableSelection_Text;
	}

	protected override void Dispose(bool disposing)
	{
		// base.Dispose runs whether or not disposing is true.
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		this.tableSelection = new TableSelection();
		this.panelBody.SuspendLayout();
		this.panelBotom.SuspendLayout();
		this.SuspendLayout();
		// 
		// bitmapButtonOK
		// 
		this.bitmapButtonOK.Location = new System.Drawing.Point(305, 0);
		this.bitmapButtonOK.Size = new System.Drawing.Size(70, 23);
		// 
		// bitmapButtonCancel
		// 
		this.bitmapButtonCancel.Location = new System.Drawing.Point(375, 0);
		// 
		// panelBody
		// 
		this.panelBody.Controls.Add(this.tableSelection);
		this.panelBody.Size = new System.Drawing.Size(445, 520);
		// 
		// panelBotom
		// 
		this.panelBotom.Location = new System.Drawing.Point(0, 520);
		this.panelBotom.Size = new System.Drawing.Size(445, 23);
		// 
		// tableSelection
		// 
		this.tableSelection.Dock = System.Windows.Forms.DockStyle.Fill;
		this.tableSelection.Location = new System.Drawing.Point(0, 0);
		this.tableSelection.Name = "tableSelection";
		this.tableSelection.Size = new System.Drawing.Size(445, 520);
		this.tableSelection.TabIndex = 0;
		// 
		// FormTableSelection
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.ClientSize = new System.Drawing.Size(445, 543);
		this.Name = "FormTableSelection";
		this.Text = "Select Tables";
		this.panelBody.ResumeLayout(false);
		this.panelBotom.ResumeLayout(false);
		this.ResumeLayout(false);
	}
}
