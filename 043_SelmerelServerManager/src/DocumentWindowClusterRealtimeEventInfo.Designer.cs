using System.Threading.Tasks;
using System.Windows.Forms;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.ServerManager.Controls;

namespace Selmerel.ServerManager;

public class DocumentWindowClusterRealtimeEventInfo
	: DocumentWindowServerBase, IClusterWindow
{
	#region Fields

	private System.ComponentModel.IContainer components;
	internal RealTimeJobControl editorControl;
	#endregion
	#region Constructor
	
	public DocumentWindowClusterRealtimeEventInfo()
	{
		InitializeComponent();
	}
	#endregion
	#region Methods

	public void ShowData()
	{
		editorControl.ShowEditor();
	}

	public async Task ShowDataAsync()
	{
		await AsyncHelpers.Start(ShowData);
	}

	protected override void OnClusterInfoSet()
	{
		base.OnClusterInfoSet();
		SetupUI();
	}

	private void SetupUI()
	{
		editorControl.ClusterInfo = ClusterInfo;
		Text = string.Format(Strings.EventInfos + ClusterInfo.DisplayName);
		editorControl.SetHeader(Text);
	}
	#endregion
	#region Disposal

	/// <summary> 
	/// Clean up any resources being used.
	/// </summary>
	/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	#endregion
	#region Component Designer
	#region Code

	private void InitializeComponent()
	{
		editorControl = new RealTimeJobControl();
		SuspendLayout();
		// 
		// selmerelToolbarMesg
		// 
		selmerelToolbarMesg.Location = new System.Drawing.Point(0, 493);
		selmerelToolbarMesg.Size = new System.Drawing.Size(726, 25);
		selmerelToolbarMesg.Visible = false;
		// 
		// editorControl
		// 
		editorControl.BackColor = System.Drawing.SystemColors.Window;
		editorControl.Dock = System.Windows.Forms.DockStyle.Fill;
		editorControl.Location = new System.Drawing.Point(0, 38);
		editorControl.Name = "serverEventListControl";
		editorControl.Size = new System.Drawing.Size(726, 396);
		editorControl.TabIndex = 0;

		// 
		// DocumentWindowServerEvents
		// 
		AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		Controls.Add(editorControl);
		Name = "DocumentWindowServerEvents";
		Size = new System.Drawing.Size(726, 518);
		ResumeLayout(false);

	}
	#endregion
	#endregion
}
