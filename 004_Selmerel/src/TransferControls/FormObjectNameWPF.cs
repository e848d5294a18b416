/*
 * Shows a dialog that asks for an object name. ObjectName follows the text box on every change,
 * and OK validates it: an empty name or one rejected by Common.IsValidName shows a validation
 * message and sets DialogResult to false; otherwise the base custom-button handler runs and
 * DialogResult becomes true.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System;
using System.Windows;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Interaction logic for FormObjectNameWPF.xaml
    /// </summary>
    public partial class FormObjectNameWPF : OKCancelDialogFormWPF
    {
        public override bool ShowMinimiseButton => false;
        public override bool ShowMaximizeButton => false;

        /// <summary>
        /// This public field hides Window.DialogResult, so the assignments below set only this bool
        /// and do not close the window through WPF's dialog result.
        /// </summary>
        public bool DialogResult;
        public FormObjectNameWPF()
        {
            InitializeComponent();
            textBox.TextChanged += textBox_TextChanged;
        }

        public string ObjectName { get; set; }

        void textBox_TextChanged(object sender, EventArgs e)
        {
            ObjectName = textBox.Text;
        }


        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            // The empty check runs first, so Common.IsValidName is never given an empty or null
            // name.
            if (string.IsNullOrEmpty(ObjectName) || !Common.IsValidName(ObjectName, false))
            {
                InfoBoxWPF.ShowValidation(Localizable.Messages.PleaseProvideAValidName.Text);
                this.DialogResult = false;
                return;
            }

            // The base custom-button handler runs before DialogResult is set to true.
            btnButtonCustom_Click(sender, e);
            this.DialogResult = true;
        }
    }
}
