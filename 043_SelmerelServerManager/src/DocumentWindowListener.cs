/*
 * Document window for editing a listener document kept as XML. Any change to CurrentInstance
 * passes the document to the editor control. Open checks that the file exists, loads it through
 * the persister, then updates the title, the MRU list and the file monitor. Save first flushes the
 * editor's parameters into the document and then runs the base save. Deploy works from the file
 * path.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
	public class DocumentWindowListener : DocumentWindowPersistableBase, ISupportsSaveAs, ISupportsSave, ISupportsVerify, ISupportsDeploy
	{
		internal ListenerEditor eventListenerEditorControl;
		private System.ComponentModel.IContainer components;

		public DocumentWindowListener()
		{
			InitializeComponent();
			FileType = Localizable.DocDesc.Listener.DocWinStr;
			Text = Localizable.Strings.EventListener;
			MruTag = "Event Listener";
			CurrentInstanceChanged += DocumentWindowListener_CurrentInstanceChanged;
		}

		private void DocumentWindowListener_CurrentInstanceChanged(object sender, EventArgs e)
		{
			RefreshView();
		}

		public ListenerDocument Listener
		{
			get { return CurrentInstance as ListenerDocument; }
			set { CurrentInstance = value; }
		}

		public override bool Open(string filePath, IFileContext context = null)
		{
			try
			{
				// A missing file is reported and removed from the MRU list, and the method returns
				// false instead of throwing.
				if (!Selmerel.Core.FilePath.FileExists(filePath, null))
				{

					InfoBox.ShowError(this, string.Format(Localizable.Messages.FileP0DoesNotExist.Text, filePath));
					RemoveFromMruList(filePath);
					return false;
				}

				// Setting CurrentInstance raises CurrentInstanceChanged, which fills the editor
				// through RefreshView.
				CurrentInstance = GetPersister().LoadXmlFromFile(filePath);
				Text = FilePath;
				AddToMruList(filePath);
				FileName = FilePath;
				IdeManager.FileMonitor.AddMonitor(filePath);
				return true;
			}
			catch (CPException x)
			{
				// A file that fails to load as a CPException is also dropped from the MRU list.
				RemoveFromMruList(filePath);
				InfoBox.ShowError(this, x);
				return false;
			}
		}

		protected override Selmerel.Persistence.IObjectPersister CreatePersister()
		{
			return new ListenerDocumentPersister();
		}

		private void RefreshView()
		{
			eventListenerEditorControl.CurrentInstance = Listener;
		}

		public override bool Save()
		{
			// The editor writes its pending parameters into the document first, so the base save
			// stores the current edits.
			eventListenerEditorControl.SaveParameters();
			return base.Save();
		}

		public object VerifyObject
		{
			get { return GetPersister().CloneObject(Listener); }
		}

		public void Deploy()
		{
			try
			{
				// Deploys from FilePath, and only a TransferException is caught and shown to the
				// user.
				ListenerDocumentPersister.Deploy(FilePath);
			}
			catch (TransferException x)
			{
				InfoBox.ShowError(x);
			}
		}

		#region Component Designer generated code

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
			this.eventListenerEditorControl = new ListenerEditor();
			this.SuspendLayout();
			this.eventListenerEditorControl.AllowSkinning = true;
			this.eventListenerEditorControl.ApplyControlFormatting = false;
			this.eventListenerEditorControl.AutoScroll = true;
			this.eventListenerEditorControl.BackColor = System.Drawing.Color.White;
			this.eventListenerEditorControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.eventListenerEditorControl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
			this.eventListenerEditorControl.Location = new System.Drawing.Point(0, 0);
			this.eventListenerEditorControl.Margin = new System.Windows.Forms.Padding(9, 9, 9, 9);
			this.eventListenerEditorControl.Name = "eventListenerEditorControl";
			this.eventListenerEditorControl.Size = new System.Drawing.Size(1089, 797);
			this.eventListenerEditorControl.TabIndex = 0;
			this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.eventListenerEditorControl);
			this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.Name = "DocumentWindowListener";
			this.Size = new System.Drawing.Size(1089, 797);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
