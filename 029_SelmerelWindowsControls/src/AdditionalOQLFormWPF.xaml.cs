/*
 * A dialog that edits one text value: AdditionalOQL reads and writes the text box directly, and
 * LocalizeStrings fills in the label and window title after the base class has localized its own
 * strings.
 */
using Selmerel.BaseControls;
using Selmerel.Localization;
using System.Windows;

namespace Selmerel.WindowsControls
{
    public partial class AdditionalOQLFormWPF : OKCancelDialogFormWPF
    {
        public string AdditionalOQL { get => TextBoxOql.Text; set => TextBoxOql.Text = value; }

        public AdditionalOQLFormWPF()
        {
            InitializeComponent();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            LabelOql.Content = Localizable.Controls.AdditionalOQLForm_labelOQL_Text;
            Title = Localizable.Controls.AdditionalOQLForm_Text;
        }
    }
}
