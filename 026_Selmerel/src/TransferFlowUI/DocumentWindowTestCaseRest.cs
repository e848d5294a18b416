/*
 * Hosts a REST test case document in a window filled by one TestCaseRestControl. When the current
 * instance changes, the window passes that document and its ItemData to the control. When saving,
 * it first copies the control's edits back before the base class saves. It also supplies its
 * persister and maps two wizard run commands to REST test case run commands.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Persistence;
using Selmerel.Transfer;
using TestCaseDocumentRestApi = Selmerel.DataTransfer.TestCaseDocumentRestApi;

namespace Selmerel.TransferFlowUI
{
public class DocumentWindowTestCaseRest : DocumentWindowTestCaseBase
{
	private IContainer components;
	private TestCaseRestControl testCaseRestControl1;

	public TestCaseDocumentRestApi Document => CurrentInstance as TestCaseDocumentRestApi;

	public DocumentWindowTestCaseRest()
	{
		InitializeComponent();
		
		CurrentInstanceChanged += DocumentWindowTestCaseRest_CurrentInstanceChanged;
	}

	protected override IObjectPersister CreatePersister()
	{
		return new RestTestDocumentPersister((IProjectContext)null, false);
	}

	private void DocumentWindowTestCaseRest_CurrentInstanceChanged(object sender, EventArgs e)
	{
		testCaseRestControl1.Document = CurrentInstance as TestCaseDocumentRestApi;
		// Relies on the current instance being a TestCaseDocumentRestApi, since the cast gives
		// null for any other type.
		testCaseRestControl1.ItemData = (CurrentInstance as TestCaseDocumentRestApi).ItemData;
	}
	
	protected override void AttachCommonCommands()
	{
		base.AttachCommonCommands();
		AttachCommand("Wizard.RunSetting", "RestTestCase.RunTestCaseBaseline");
		AttachCommand("Wizard.RunFlowPushDown", "RestTestCase.RunTestCaseRegression");
	}

	protected override void OnSaving()
	{
		// Runs before base.OnSaving so that edits still held in the control reach the document
		// that gets saved.
		testCaseRestControl1.GetUpdateFromControls();

		base.OnSaving();
	}

	public override bool Open(string filePath, IFileContext context = null)
	{
		return base.Open(filePath, context);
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
		this.testCaseRestControl1 = new TestCaseRestControl();
		this.SuspendLayout();
		// 
		// testCaseRestControl1
		// 
		this.testCaseRestControl1.Dock = DockStyle.Fill;
		this.testCaseRestControl1.Location = new Point(0, 0);
		this.testCaseRestControl1.Name = "testCaseRestControl1";
		this.testCaseRestControl1.Size = new Size(674, 546);
		this.testCaseRestControl1.TabIndex = 0;
		// 
		// DocumentWindowTestCaseRest
		// 
		this.AutoScaleDimensions = new SizeF(6F, 13F);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.Controls.Add(this.testCaseRestControl1);
		this.Name = "DocumentWindowTestCaseRest";
		this.Size = new Size(674, 546);
		this.ResumeLayout(false);
	}
}
}
