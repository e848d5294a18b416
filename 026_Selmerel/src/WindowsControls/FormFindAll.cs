/*
 * A dialog for finding all matches. The user types text, picks a find mode and match options, and
 * presses Find All or Enter, which opens the results window and closes the dialog. Each option is
 * written straight into the FindProperties object given to the constructor as its control changes,
 * so the caller's object holds the choices. The dialog's position is saved to the personalizer
 * defaults on closing and restored when it opens.
 */
using Selmerel.Core;
using Selmerel.TransferControls;
using Selmerel.TransferFlowUI;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Selmerel.WindowsControls
{
    public partial class FormFindAll : BaseForm
    {
        /// <summary>
        /// This is the caller's FindProperties object; the option handlers below write into it
        /// directly.
        /// </summary>
        private FindProperties _findProperties { get; set; }

        /// <summary>
        /// These are the keys under which the last X and Y positions are stored.
        /// </summary>
        private const string DefaultXPositioinTag = "FormFindInFilesXPositionTag";
        private const string DefaultYPositioinTag = "FormFindInFilesYPositionTag";

        public FormFindAll(FindProperties findProperties)
        {
            _findProperties = findProperties;
            // InitializeComponent must run first, because RestorePosition and PopulateCombo use
            // the form and its controls.
            InitializeComponent();
            RestorePosition();
            PopulateCombo();
        }

        public void PopulateCombo()
        {
            comboFindMode.DisplayMember = "Description";
            comboFindMode.ValueMember = "Value";

            // Each FindModes value becomes an item whose Description is its
            // EnumDescriptionAttribute text, or the value's name when it has no such attribute.
            // Value holds the enum value itself.
            comboFindMode.DataSource = Enum.GetValues(typeof(TransferFlowUI.FindModes)).Cast<Enum>()
                .Select(value => new
                {
                    Description = (Attribute.GetCustomAttribute(value.GetType().GetField(value.ToString()),
                        typeof(EnumDescriptionAttribute)) as EnumDescriptionAttribute)?.Description ??
                                  value.ToString(),
                    Value = value
                })
                .ToList();

            // Whatever FindMode was passed in is overwritten with EntireProject each time this
            // runs.
            _findProperties.FindMode = TransferFlowUI.FindModes.EntireProject;
        }

        private void FormFindItem_FormClosing(object sender, FormClosingEventArgs e)
        {
            JaldaLinContext.UserContext.Personalizer.Defaults.Deposit(DefaultXPositioinTag, Location.X.ToString());
            JaldaLinContext.UserContext.Personalizer.Defaults.Deposit(DefaultYPositioinTag, Location.Y.ToString());
        }

        private void RestorePosition()
        {
            // Both stored values must parse. If either is missing or not numeric, for example
            // "120" and "abc", the form opens centered.
            if (int.TryParse(JaldaLinContext.UserContext.Personalizer.Defaults.Retrieve(DefaultXPositioinTag),
                    out int x) && int.TryParse(
                    JaldaLinContext.UserContext.Personalizer.Defaults.Retrieve(DefaultYPositioinTag), out int y))
            {
                // Manual start position is needed for Left and Top to decide where the form first
                // appears.
                StartPosition = FormStartPosition.Manual;
                Left = x;
                Top = y;
            }
            else
            {
                StartPosition = FormStartPosition.CenterScreen;
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
        }

        private void btnFindAll_Click(object sender, EventArgs e)
        {
            // Closing afterwards raises FormClosing, which saves the current position.
            FindAllBrowserControl.ShowResultWindow(txtFindWhat.Text, _findProperties);
            Close();
        }

        private void FormFindAll_Load(object sender, EventArgs e)
        {
            EnableDisableFindButton(string.IsNullOrEmpty(txtFindWhat.Text));
        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            EnableDisableFindButton(string.IsNullOrEmpty(txtFindWhat.Text));
        }

        private void EnableDisableFindButton(bool isEmpty)
        {
            btnFindAll.Enabled = !isEmpty;
        }

        private void txtFindWhat_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter only acts while the button is enabled, so an empty search text never starts a
            // search.
            if (btnFindAll.Enabled && e.KeyCode == Keys.Return)
            {
                btnFindAll.PerformClick();
            }
        }

        private void comboFindMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedValue is the enum value stored in the bound item; it goes through its name
            // and Enum.Parse back to FindModes.
            _findProperties.FindMode = (TransferFlowUI.FindModes)Enum.Parse(typeof(TransferFlowUI.FindModes), comboFindMode.SelectedValue.ToString());
        }

        private void checkBoxMatchCase_CheckedChanged(object sender, EventArgs e)
        {
            _findProperties.IsMatchCase = checkBoxMatchCase.Checked;
        }

        private void checkBoxMatchWord_CheckedChanged(object sender, EventArgs e)
        {
            _findProperties.IsMatchWholeWord = checkBoxMatchword.Checked;
        }
    }
}
