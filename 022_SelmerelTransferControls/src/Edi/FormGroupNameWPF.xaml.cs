using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using System;

namespace Selmerel.TransferControls.Edi
{
    /// <summary>
    /// Interaction logic for FormGroupNameWPF.xaml
    /// </summary>
    public partial class FormGroupNameWPF
    {
        #region Private Declarations
        /// <summary>
        /// Gets or sets the name of the object.
        /// </summary>
        /// <value>The name of the object.</value>
        public string ObjectName { get; set; }

        #endregion

        #region Constructors
        /// <summary>
        /// Constructor to initialize the component and set the description
        /// </summary>
        public FormGroupNameWPF()
        {
            InitializeComponent();
            // ObjectName mirrors the box on every edit. A value assigned from outside is not shown
            // in the box and is overwritten by the next edit.
            textBox.TextChanged += textBox_TextChanged;
        }
        
        #endregion

        #region Event handlers...
        /// <summary>
        /// Handles the TextChanged event of the textBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void textBox_TextChanged(object sender, EventArgs e)
        {
            ObjectName = textBox.Text;
        }

        #endregion
        /// <summary>
        /// An empty or invalid name shows a validation message. The dialog then stays open
        /// so the name can be corrected.
        /// </summary>
        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(ObjectName) && Common.IsValidName(ObjectName))
            {
                DialogResult = true;
                return;
            }

            InfoBoxWPF.ShowValidation(Messages.PleaseProvideAValidName.Text);
            textBox.Focus();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            labelName.Content = Localizable.Controls.FormGroupName_labelName_Text;
            Title = Localizable.Controls.FormGroupName_Text;
        }
    }
}
