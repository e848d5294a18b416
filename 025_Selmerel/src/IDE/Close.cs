/*
 * File menu command that closes the selected document, but only after the user answers Yes to a
 * warning.
 */
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.IDE
{
    public class Close : StandardCommand
    {
        public Close()
        {
            this.Category = "File";
            this.Name = "Close";
            this.Descriptor = Localizable.Commands.Close;
        }

        public override bool Enabled
        {
            get
            {
                // Also disabled whenever no document is selected.
                return base.Enabled && IdeManager.Instance.SelectedDocument != null;
            }
        }

        protected override void Perform()
        {
            // Any answer other than Yes leaves the document open; the close is reported with
            // reason User.
            if (InfoBoxWPF.ShowWarningYesNo(Localizable.Messages.ConfirmUnsavedDocumentClosure.Text) == MessageBoxResult.Yes)
            {
                IdeManager.Instance.CloseSelectedDocument(TabbedMdiWindowCloseReason.User);
            }
        }
    }
}
