/*
 * Sets up a wizard page for fixed-length text files. The constructor configures the embedded file
 * picker with a default extension, the allowed file types and the preferred type. LocalizeStrings
 * fills the option captions, and the DesignerContext setter passes the context down to the picker.
 */
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for PageFileFixedLength.xaml
    /// </summary>
    public partial class PageFileFixedLength
    {
        /// <summary>
        /// A guard flag that the destination page raises while it fills these controls from stored
        /// options, so that its change handlers ignore the events this raises.
        /// </summary>
        public bool _ChangingProgrammatically;

        public PageFileFixedLength()
        {
            InitializeComponent();
            pageFileControl.DefaultExtension = "txt";
            // Only basic and spreadsheet-or-delimited files are offered, and the latter is marked
            // as the priority type.
            pageFileControl.FileTypes = new[] {FileType.Basic, FileType.SpreadsheetOrDelimited};
            pageFileControl.PriorityFileType = FileType.SpreadsheetOrDelimited;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            groupBoxOptions.Header = Localizable.Controls.WizardPageFileFixedLength_groupBoxOptions_Text;
            checkBoxHeaderRow.Content = Localizable.Controls.WizardPageFileFixedLength_checkBoxHeaderRow_Text;
            label3.Content = Localizable.Controls.WizardPageFileFixedLength_label3_Text;
            label2.Content = Localizable.Controls.WizardPageFileFixedLength_label2_Text;
            labelRecordLength.Content = Localizable.Controls.WizardPageFileFixedLength_labelRecordLength_Text;
        }

        public override DesignerContext DesignerContext
        {
            get => base.DesignerContext;
            set
            {
                base.DesignerContext = value;
                // The picker gets the same context as the page, so both work against one designer.
                pageFileControl.DesignerContext = value;
            }
        }
    }
}
