/*
 * Edits a TransferSetting through a transfer wizard that fills the document window. When the
 * window's current instance changes, the setting is handed to the wizard, renamed from the window
 * title and announced through SettingChanged. Later title changes rename it again. Wizard page
 * changes are passed on as SelectedEditorPageIndexChanged until the window handle is destroyed.
 * Saving and loading use the persister held by a TransferPersister, and the window attaches the
 * wizard's run, profiler and connection-change commands on top of the base commands.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.Transfer.Wizards;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Selmerel.QueryEditor
{
	public class DocumentWindowTransfer : DocumentWindowPersistableBase, ITransferWindow, IEditorWindow, ISupportsVerify
	{
		private WizardContainerTransfer _Wizard;

		public DocumentWindowTransfer()
		{
			InitializeComponent();

			FileTypes = FileTypes.DataflowSetting;
			CurrentInstanceChanged += DocumentWindowWizardBase_CurrentInstanceChanged;
		    TextChanged += DocumentWindowTransfer_TextChanged;
			FileType = Localizable.DocDesc.Transfer.DocWinStr;
		    MruTag = "Transfers";
			// _Wizard is created by InitializeComponent, so this subscription must come after that
			// call. The HandleDestroyed handler removes this same subscription.
			_Wizard.SelectedIndexChanged += _Wizard_SelectedIndexChanged;
            HandleDestroyed += DocumentWindowTransfer_HandleDestroyed;
        }

        private void DocumentWindowTransfer_HandleDestroyed(object sender, EventArgs e)
        {
            _Wizard.SelectedIndexChanged -= _Wizard_SelectedIndexChanged;
        }

        private void _Wizard_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (SelectedEditorPageIndexChanged != null)	SelectedEditorPageIndexChanged(this, EventArgs.Empty);
		}

		private void InitializeComponent()
		{
            this._Wizard = new Selmerel.Transfer.Wizards.WizardContainerTransfer();
            this.SuspendLayout();
            // 
            // _Wizard
            // 
            this._Wizard.Dock = System.Windows.Forms.DockStyle.Fill;
            this._Wizard.Location = new System.Drawing.Point(0, 0);
            this._Wizard.Name = "_Wizard";
            this._Wizard.Size = new System.Drawing.Size(200, 204);
            this._Wizard.TabIndex = 0;
            this._Wizard.TabStop = false;
            // 
            // DocumentWindowWizardBase
            // 
            this.Controls.Add(this._Wizard);
            this.Name = "DocumentWindowWizardBase";
            this.Size = new System.Drawing.Size(200, 204);
            this.ResumeLayout(false);

		}

		#region Properties

		[Browsable(false)]
		public virtual WizardContainerTransfer Wizard
		{
			get { return _Wizard; }
		}

		public override bool CanCloseWindow
		{
			get
			{
				if (!base.CanCloseWindow) return false;
                // Both the base window and the wizard's CanClose must allow closing. With no
                // wizard, only the base check applies.
                return _Wizard == null || _Wizard.CanClose;
			}
		}

	    /// <summary>
	    /// The as cast makes this null for any other instance type, so the renaming handlers check
	    /// it before writing Name.
	    /// </summary>
	    public TransferSetting Setting { get { return CurrentInstance as TransferSetting; } }
	
		#endregion

		#region Page Commands
        
		protected override void AddCommandsToMainMenu()
		{
			base.AddCommandsToMainMenu();
			StandardToolbarBuilder builder = new StandardToolbarBuilder();
			// Adds the transfer menu at position 4. RemoveCommandsFromMainMenu removes it by the
			// name "Transfer.Transfer".
			AddCommandToMenu(builder.BuildTransferMenu(), 4);
		}

		protected override void RemoveCommandsFromMainMenu()
		{
			base.RemoveCommandsFromMainMenu();
			RemoveCommandFromMenu("Transfer.Transfer");
		}

		#endregion

		#region EditorPage Handling

		public event EventHandler<EventArgs> SelectedEditorPageIndexChanged;

		public LocWizardPageDesc[] EditorPages
		{
			get { return _Wizard.PageProperties; }
		}

		public int SelectedEditorPageIndex
		{
			get
			{
				return _Wizard.SelectedIndex;
			}
			set
			{
				_Wizard.SelectedIndex = value;
			}
		}

		#endregion

		#region ISetting Members

		public event EventHandler<EventArgs> SettingChanged;

        private void DocumentWindowTransfer_TextChanged(object sender, EventArgs e)
        {
            if(Setting != null)
                Setting.Name = GetSettingNameFromFileName();
        }

		public string SetTitlebarText()
		{
			return string.Empty;
		}

		#endregion
	
		#region Event Handling

		private void DocumentWindowWizardBase_CurrentInstanceChanged(object sender, EventArgs e)
		{
			// The direct cast requires CurrentInstance to be a TransferSetting or null. The wizard
			// receives the setting before SettingChanged fires.
			Wizard.Setting = (TransferSetting)CurrentInstance;

		    if (Setting != null)
                Setting.Name = GetSettingNameFromFileName();

            if (SettingChanged != null) SettingChanged.Invoke(this, EventArgs.Empty);
		}

	    private string GetSettingNameFromFileName()
	    {
	        // Takes the text before the first dot, so "Nightly.Load.xml" gives "Nightly". A title
	        // with no dot is returned unchanged.
	        return Text.Split('.')[0];
	    }

	    #endregion

		#region Serialization
		
		protected override IObjectPersister CreatePersister()
		{
			return new TransferPersister().Persister;
		}

		#endregion

		#region IVerifySupport Members

		public object VerifyObject
		{
			get { return Setting; }
		}

		#endregion

		#region ICommonCommands Support

		protected override void AttachCommonCommands()
		{
			base.AttachCommonCommands();
			// Each command is attached with the same string passed as both arguments.
			AttachCommand("Wizard.RunSetting", "Wizard.RunSetting");
			AttachCommand("Wizard.RunProfiler", "Wizard.RunProfiler");
			AttachCommand("Wizard.WizardCommandChangeDbConnections", "Wizard.WizardCommandChangeDbConnections");
		}
		
		#endregion
	}
}
