/*
 * Extends the entity-name and field-selection form with a prefix box. The constructor hides the
 * control's delete-FK checkbox and seeds the box with the given prefix. The OK button only
 * proceeds when the box is not empty.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class FormSelectElementToDenormalizeWpf : FormEntityNameAndSelectFieldsWpf
    {
        public FormSelectElementToDenormalizeWpf(string prefix)
        {
            InitializeComponent();

            addElementToDenormFormControl.checkBoxDeleteFk.Visibility = Visibility.Collapsed;

            // A prefix of "Cust" shows as "Cust_", and Prefix returns the box text including that
            // underscore.
            textBox.Text = prefix + "_";
        }

        public string Prefix
        {
            get { return textBox.Text; }
        }

        bool ValidatePrefix()
        {
            if (string.IsNullOrEmpty(Prefix))
            {
                InfoBoxWPF.ShowMessage(Messages.PleaseEnterPrefix.Text);
                return false;
            }
            return true;
        }

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            // An empty box shows a message and skips the base OK handling, so the dialog does not
            // complete.
            if (ValidatePrefix())
            {
                base.bitmapButtonOK_Click(sender, e);
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            Title                = Strings.SelectElement;
            label.Content        = Strings.Prefix;
            groupBox.Header      = Strings.ChangePrefix;
        }
    }
}
