/*
 * Page for naming an Excel file and a worksheet, built around pageFileControl. DesignerContext and
 * FileUsage are forwarded to that inner control, and FileUsage also picks the worksheet input: a
 * free text box when reading, a combo box for any other usage. WorksheetControl reads and writes
 * whichever of the two controls the current FileUsage selects, and ComboBoxWorkSheets supplies the
 * combo's items.
 */
using System.Collections.ObjectModel;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.Controls
{
    public partial class PageFileExcel : BaseDataFlowItemEditorControlWPF
    {
        public bool _ChangingProgrammatically;

        private ObservableCollection<string> _ComboBoxWorkSheets;

        public override DesignerContext DesignerContext
        {
            get => base.DesignerContext;
            set
            {
                // The context is stored on the base and passed to the inner file control, so both
                // share the same value.
                base.DesignerContext = value;
                pageFileControl.DesignerContext = value;
            }
        }

        public ObservableCollection<string> ComboBoxWorkSheets
        {
            get => _ComboBoxWorkSheets;
            set
            {
                _ComboBoxWorkSheets = value;
                // The combo is bound to the collection itself, so entries added to it later, such
                // as through WorksheetControl, appear in the list.
                comboBoxWorksheet.ItemsSource = _ComboBoxWorkSheets;
            }
        }

        public FileUsage FileUsage
        {
            get => pageFileControl.FileUsage;
            set
            {
                pageFileControl.FileUsage = value;
                // Only Read shows the text box, and every other FileUsage value shows the combo
                // box.
                if (value == FileUsage.Read)
                {
                    textBoxWorksheet.Visibility = System.Windows.Visibility.Visible;
                    comboBoxWorksheet.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    comboBoxWorksheet.Visibility = System.Windows.Visibility.Visible;
                    textBoxWorksheet.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }

        // Can be used in design time to set the name of worksheet.
        public string WorksheetControl
        {
            get
            {
                // Which control is read depends on FileUsage at the time of the call, not when the
                // text was set.
                return FileUsage == FileUsage.Read ? textBoxWorksheet.Text : comboBoxWorksheet.Text;
            }
            set
            {
                if (FileUsage == FileUsage.Read)
                {
                    textBoxWorksheet.Text = value;
                    return;
                }

                // In combo mode a null value leaves the combo untouched. Otherwise the name is
                // added to ComboBoxWorkSheets before Text is set, so that collection must already
                // be assigned. Each call adds an entry, so setting the same name twice lists it
                // twice.
                if (value != null)
                {
                    ComboBoxWorkSheets.Add(value);
                    comboBoxWorksheet.Text = value;
                }
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            groupBoxSheet.Header = Localizable.Controls.WizardPageFileExcel_groupBoxSheet_Text;
            checkBoxHeaderRow.Content = Localizable.Controls.WizardPageFileExcel_checkBoxHeaderRow_Text;

            labelSheet.Content = Localizable.Controls.WizardPageFileExcel_labelSheet_Text;
            labelSheet.Content = Localizable.Strings.LabelWorksheet;
        }
    }
}
