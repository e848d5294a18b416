/*
 * A dialog that passes a document and view name to its embedded action list control and exposes
 * that control's selected actions. It adds a localized title to the base dialog's strings.
 */
using System.Collections.Generic;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Interaction logic for FormActionListWPF.xaml
    /// </summary>
    public partial class FormActionListWPF : OKCancelDialogFormWPF
    {
		
		/// <summary>
		/// Write-only: the value goes straight to the control and is not kept by this dialog.
		/// </summary>
		public DataModelDocumentBase Document
		{
            set { actionListControl1.Document = value; }
		}

        public string CurrentViewName
        {
            set { actionListControl1.CurrentViewName = value; }
        }

        public ActionViewInfoList ActionViewInfoList { get; set; } = new ActionViewInfoList();

        public List<string> SelectedActions => actionListControl1.SelectedActions;

        public FormActionListWPF()
        {
            InitializeComponent();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            Title = Localizable.Strings.SelectMultipleEntities;
        }
    }
}
