/*
 * Dialog that asks for a new entity name and a set of elements to extract into it, exposing the
 * name, the chosen elements and a delete-foreign-key flag to the caller. Elements feeds the
 * embedded control its candidates, while GetList returns what the user picked there. OK runs the
 * name check and then the element check, and closes only when both pass.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Collections.Generic;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Interaction logic for FormEntityNameAndSelectFields.xaml
    /// </summary>
    public partial class FormEntityNameAndSelectFieldsWpf : OKCancelDialogFormWPF
    {
        public FormEntityNameAndSelectFieldsWpf()
        {
            InitializeComponent();
        }

        public bool DeleteForeignKey => addElementToDenormFormControl.DeleteForeignKey;
        public string EntityName => textBox.Text;
        public List<string> Elements
        {
            get => addElementToDenormFormControl.Elements;
            set
            {
                addElementToDenormFormControl.Elements = value;
            }
        }

        public List<string> GetList()
        {
            return addElementToDenormFormControl.GetList();
        }

        private bool ValidateEntityName()
        {
            // An empty name is rejected first, then Common.IsValidName is called with false as its
            // second argument; each failure shows its own error and returns false.
            if (string.IsNullOrEmpty(EntityName))
            {
                InfoBoxWPF.ShowError(Localizable.Messages.PleaseEnterEntityName.Text);
                return false;
            }
            if (!Common.IsValidName(EntityName, false))
            {
                InfoBoxWPF.ShowError(string.Format(Localizable.Messages.P0IsNotAValidName_AValidNameMustStartWithALetterAndMayOnlyContainLettersDigitsAndUnderscoreCharacters.Text, EntityName));
                return false;
            }
            return true;
        }

        private bool ValidateSelectElements()
        {
            // Counts what GetList returns, that is the user's picks, not the candidate Elements.
            if (GetList().Count <= 0)
            {
                InfoBoxWPF.ShowError(Localizable.Messages.PleaseSelectElementsToExtract.Text);
                return false;
            }
            return true;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            Title = Localizable.Strings.ExtractNewEntity;
            label.Content = $"{Localizable.Strings.EntityName}";
            groupBox.Header = $"{Localizable.Strings.Entity}";
            addElementToDenormFormControl.groupBoxElement.Header = $"{Localizable.Strings.SelectElement}";
        }

        protected override void bitmapButtonOK_Click(object sender, System.EventArgs e)
        {
            // The && stops at the first failed check, so the user sees one error at a time and the
            // dialog stays open until both pass.
            if (ValidateEntityName() && ValidateSelectElements())
            {
                base.bitmapButtonOK_Click(sender, e);
                return;
            }
        }
    }
}
