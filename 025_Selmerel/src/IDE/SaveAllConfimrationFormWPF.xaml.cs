/*
 * Confirmation dialog that lists the file names of the document windows assigned to ItemsToSave.
 */
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Localization;

namespace Selmerel.IDE
{
    public partial class SaveAllConfimrationFormWPF : OKCancelDialogFormWPF
    {
        private DocumentWindowFileWPF[] _ItemsToSave;

        public SaveAllConfimrationFormWPF()
        {
            InitializeComponent();
        }

        public DocumentWindowFileWPF[] ItemsToSave
        {
            get { return _ItemsToSave; }
            // Every assignment, even of the same array, rebuilds the list.
            set
            {
                _ItemsToSave = value;
                RefreshView();
            }
        }

        private void RefreshView()
        {
            // Clearing first means no old names remain; a null array leaves the list empty, and
            // windows without a file name are left out.
            listBoxItems.Items.Clear();
            if (ItemsToSave is not null)
            {
                foreach (DocumentWindowFileWPF window in ItemsToSave)
                {
                    if (window.FileName != null)
                    {
                        listBoxItems.Items.Add(window.FileName);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the label and the title after the base class localizes its own strings.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            this.label1.Content = Localizable.Controls.SaveAllConfimrationForm_label1_Text;
            Title = Localizable.Controls.SaveAllConfimrationForm_Text;
        }
    }
}
