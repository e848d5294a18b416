/*
 * Dialog that edits a single EDI element inside an embedded element editor and saves it through an
 * EdiPersister when OK is pressed. The element and the persister are held by that embedded editor;
 * the dialog's properties pass straight through to it. A successful save fills EdiItemInfo with
 * the element's name and description for the caller.
 */
using Selmerel.Edi;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.WindowsControls;
using Selmerel.BaseControls;
using System;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Summary description for FormElementEditorWpf.
    /// </summary>
    public partial class FormElementEditorWPF : OKCancelDialogFormWPF
    {
		#region ■ Constructors
        public FormElementEditorWPF()
        {
            InitializeComponent();
        }
		#endregion

		#region ■■■■■■■■■■■■■■■■■■■■ Properties ■■■■■■■■■■■■■■■■■■■■
		public EdiElement EdiElement
        {
			get
			{
				// No state of its own: reads the embedded editor's current instance and casts it,
				// so a non-EdiElement instance throws here.
				return (EdiElement)EdiFormElementWpf.CurrentInstance;
			}

			set
			{
				EdiFormElementWpf.CurrentInstance = value;
			}
        }


		private EdiPersister _EdiPersister = null;
		public EdiPersister EdiPersister
        {
			get
			{
				return _EdiPersister;
			}

			set
			{
				_EdiPersister = value;
				// Kept here for Save and also handed to the embedded editor.
				EdiFormElementWpf.EdiPersister = value;
			}
        }

		/// <summary>
		/// Stays null unless a save succeeds.
		/// </summary>
		public EdiItemInfo EdiItemInfo = null;
		#endregion

		#region ■■■■■■■■■■■■■■■■■■■■ Methods ■■■■■■■■■■■■■■■■■■■■
		protected override void bitmapButtonOK_Click(Object sender, EventArgs e)
		{
			// Save runs before the base OK handling; a CPException during saving is shown to the
			// user and not rethrown.
			Save();
			base.bitmapButtonOK_Click(sender, e);
		}

		private void Save()
		{
			try
			{
				// File monitoring is paused for the write; the finally block turns it back on
				// whether the save succeeds, fails with a CPException or throws anything else.
				IdeManager.Instance.FileMonitor.DisableAll();
				EdiPersister.Save(EdiElement);
				EdiItemInfo = new EdiItemInfo()
				{
					RepositoryType = EdiRepositoryType.Element,
					Name = EdiElement.Name,
					Description = EdiElement.Description,
				};
			}
			catch(CPException ex)
			{
				// Only CPException is caught and shown; other exceptions pass up to the caller
				// after monitoring is turned back on.
				InfoBoxWPF.ShowError(ex);
			}
			finally
			{
				IdeManager.Instance.FileMonitor.EnableAll();
			}
		}
        #endregion

        #region ■■■■■■■■■■■■■■■■■■■■ Localizable Strings ■■■■■■■■■■■■■■■■■■■■
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

			Title = Localizable.Controls.FormElementEditor_Text;
        }
        #endregion
    }
}
