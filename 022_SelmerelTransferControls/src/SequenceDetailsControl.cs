/*
 * Shows one PersistedSequence's name and current value in text boxes and writes user edits back to
 * it, raising RuleModified after each edit is handled. Assigning ValidationRule fills the boxes
 * through RefreshDetails, and Clear empties them and disables the panel. The shared
 * _ModifiedByRefresh flag is set while the code itself writes text, so the TextChanged handlers
 * ignore those writes and only user typing reaches the sequence. The constructor builds the
 * controls, attaches the handlers and then clears, so the boxes start empty and disabled.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    internal class SequenceDetailsControl : BaseControl
    {
        /// <summary>
        /// True while code sets the box text, so the TextChanged handlers neither write back to the
        /// sequence nor raise RuleModified.
        /// </summary>
        private bool _ModifiedByRefresh;
        private PersistedSequence _ValidationRule;

        private GroupBox groupBoxDetails;
        private Label labelCurrentValue;
        private Label labelName;
        private Label labelStartValue;
        private TextBox maskedTextBoxCurrent;
        private TextBox maskedTextBoxStart;
        private Panel panelAttributes;
        private TextBox textBoxName;
        private SelmerelNavigationBarPanel navigationBarPanel;
        internal QuaneniaSoftware.UIStudio.Bar.ToolBar toolBar;

        public SequenceDetailsControl()
        {
            InitializeComponent();
            AddDelegates();
            Clear();
        }

        public event EventHandler RuleModified;

        public PersistedSequence ValidationRule
        {
            get => _ValidationRule;
            set
            {
                _ValidationRule = value;
                RefreshDetails();
            }
        }

        /// <summary>
        /// A null sequence only disables the panel and returns before the flag or any text is
        /// touched.
        /// </summary>
        private void RefreshDetails()
        {
            if (ValidationRule == null)
            {
                panelAttributes.Enabled = false;
                return;
            }

            panelAttributes.Enabled = true;
            // Set before the text writes below so both TextChanged handlers return early instead
            // of echoing the values back.
            _ModifiedByRefresh = true;

            textBoxName.Text = ValidationRule.Name;
            maskedTextBoxCurrent.Text = ValidationRule.CurrentValue.ToString();

            _ModifiedByRefresh = false;
        }

        /// <summary>
        /// Empties all three boxes, including the hidden start box, inside the flag so no handler
        /// fires into a sequence.
        /// </summary>
        internal void Clear()
        {
            _ModifiedByRefresh = true;
            panelAttributes.Enabled = false;
            textBoxName.Text = string.Empty;
            maskedTextBoxCurrent.Text = string.Empty;
            maskedTextBoxStart.Text = string.Empty;
            _ModifiedByRefresh = false;
        }

        private void RaiseRulesModifiedEvent()
        {
            if (RuleModified != null)
            {
                RuleModified(this, null);
            }
        }

        private void AddDelegates()
        {
            textBoxName.TextChanged += textBoxDescription_TextChanged;
            maskedTextBoxCurrent.TextChanged += maskedTextBoxCurrent_TextChanged;
        }

        /// <summary>
        /// Stores the name trimmed, so typing "  Orders " sets "Orders" while the box keeps the
        /// spaces.
        /// </summary>
        private void textBoxDescription_TextChanged(object sender, EventArgs e)
        {
            if (ValidationRule == null || _ModifiedByRefresh)
            {
                return;
            }

            ValidationRule.Name = textBoxName.Text.Trim();
            RaiseRulesModifiedEvent();
        }

        /// <summary>
        /// Text that parses as a long is stored; anything else puts back the last stored value, so
        /// typing "12a" over 12 shows "12" again. The flag is held across both branches so that
        /// restore does not re-enter this handler, and RuleModified is raised in either case.
        /// </summary>
        private void maskedTextBoxCurrent_TextChanged(object sender, EventArgs e)
        {
            if (ValidationRule == null || _ModifiedByRefresh)
            {
                return;
            }

            _ModifiedByRefresh = true;

            if (long.TryParse(maskedTextBoxCurrent.Text, out var _))
            {
                ValidationRule.CurrentValue = long.Parse(
                    maskedTextBoxCurrent.Text);
            }
            else
            {
                maskedTextBoxCurrent.Text = ValidationRule.CurrentValue.ToString();
            }

            _ModifiedByRefresh = false;

            RaiseRulesModifiedEvent();
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            navigationBarPanel = new SelmerelNavigationBarPanel();
            panelAttributes = new Panel();
            groupBoxDetails = new GroupBox();
            labelName = new Label();
            maskedTextBoxCurrent = new TextBox();
            textBoxName = new TextBox();
            maskedTextBoxStart = new TextBox();
            labelStartValue = new Label();
            labelCurrentValue = new Label();
            toolBar = new QuaneniaSoftware.UIStudio.Bar.ToolBar();
            ((System.ComponentModel.ISupportInitialize)navigationBarPanel).BeginInit();
            navigationBarPanel.SuspendLayout();
            panelAttributes.SuspendLayout();
            groupBoxDetails.SuspendLayout();
            SuspendLayout();
            // 
            // navigationBarPanel
            // 
            navigationBarPanel.AutoScroll = true;
			navigationBarPanel.BackColor = System.Drawing.SystemColors.Window;
            navigationBarPanel.Controls.Add(panelAttributes);
            navigationBarPanel.Controls.Add(toolBar);
            navigationBarPanel.Dock = DockStyle.Fill;
            navigationBarPanel.Location = new System.Drawing.Point(0, 0);
            navigationBarPanel.Margin = new Padding(4);
            navigationBarPanel.Name = "navigationBarPanel";
            navigationBarPanel.Size = new System.Drawing.Size(948, 401);
            navigationBarPanel.TabIndex = 1;
            navigationBarPanel.Text = "Validation Rule Details";
            // 
            // panelAttributes
            // 
            panelAttributes.BackColor = System.Drawing.SystemColors.Window;
            panelAttributes.Controls.Add(groupBoxDetails);
            panelAttributes.Dock = DockStyle.Fill;
            panelAttributes.Location = new System.Drawing.Point(1, 24);
            panelAttributes.Margin = new Padding(4);
            panelAttributes.Name = "panelAttributes";
            panelAttributes.Size = new System.Drawing.Size(946, 376);
            panelAttributes.TabIndex = 6;
            // 
            // groupBoxDetails
            // 
            groupBoxDetails.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));
			groupBoxDetails.BackColor = System.Drawing.SystemColors.Window;
            groupBoxDetails.Controls.Add(labelName);
            groupBoxDetails.Controls.Add(maskedTextBoxCurrent);
            groupBoxDetails.Controls.Add(textBoxName);
            groupBoxDetails.Controls.Add(maskedTextBoxStart);
            groupBoxDetails.Controls.Add(labelStartValue);
            groupBoxDetails.Controls.Add(labelCurrentValue);
            groupBoxDetails.Location = new System.Drawing.Point(4, 7);
            groupBoxDetails.Margin = new Padding(4);
            groupBoxDetails.Name = "groupBoxDetails";
            groupBoxDetails.Padding = new Padding(4);
            groupBoxDetails.Size = new System.Drawing.Size(938, 365);
            groupBoxDetails.TabIndex = 13;
            groupBoxDetails.TabStop = false;
            groupBoxDetails.Text = "Sequence Details";
            // 
            // labelName
            // 
            labelName.AutoEllipsis = true;
			labelName.BackColor = System.Drawing.SystemColors.Window;
            labelName.Location = new System.Drawing.Point(8, 20);
            labelName.Margin = new Padding(4, 0, 4, 0);
            labelName.Name = "labelName";
            labelName.Size = new System.Drawing.Size(162, 21);
            labelName.TabIndex = 0;
            labelName.Text = "Name:";
            // 
            // maskedTextBoxCurrent
            // 
			maskedTextBoxCurrent.BackColor = System.Drawing.SystemColors.Window;
            maskedTextBoxCurrent.Location = new System.Drawing.Point(178, 43);
            maskedTextBoxCurrent.Margin = new Padding(4);
            maskedTextBoxCurrent.Name = "maskedTextBoxCurrent";
            maskedTextBoxCurrent.Size = new System.Drawing.Size(132, 22);
            maskedTextBoxCurrent.TabIndex = 12;
            // 
            // textBoxName
            // 
			textBoxName.BackColor = System.Drawing.SystemColors.Window;
            textBoxName.Location = new System.Drawing.Point(178, 17);
            textBoxName.Margin = new Padding(4);
            textBoxName.Name = "textBoxName";
            textBoxName.Size = new System.Drawing.Size(446, 22);
            textBoxName.TabIndex = 1;
            // 
            // maskedTextBoxStart
            // 
			maskedTextBoxStart.BackColor = System.Drawing.SystemColors.Window;
            maskedTextBoxStart.Location = new System.Drawing.Point(492, 44);
            maskedTextBoxStart.Margin = new Padding(4);
            maskedTextBoxStart.Name = "maskedTextBoxStart";
            maskedTextBoxStart.Size = new System.Drawing.Size(132, 22);
            maskedTextBoxStart.TabIndex = 11;
            maskedTextBoxStart.Visible = false;
            // 
            // labelStartValue
            // 
            labelStartValue.AutoEllipsis = true;
			labelStartValue.BackColor = System.Drawing.SystemColors.Window;
            labelStartValue.Location = new System.Drawing.Point(357, 46);
            labelStartValue.Margin = new Padding(4, 0, 4, 0);
            labelStartValue.Name = "labelStartValue";
            labelStartValue.Size = new System.Drawing.Size(127, 21);
            labelStartValue.TabIndex = 7;
            labelStartValue.Text = "Start Value:";
            labelStartValue.Visible = false;
            // 
            // labelCurrentValue
            // 
            labelCurrentValue.AutoEllipsis = true;
			labelCurrentValue.BackColor = System.Drawing.SystemColors.Window;
            labelCurrentValue.Location = new System.Drawing.Point(8, 47);
            labelCurrentValue.Margin = new Padding(4, 0, 4, 0);
            labelCurrentValue.Name = "labelCurrentValue";
            labelCurrentValue.Size = new System.Drawing.Size(162, 21);
            labelCurrentValue.TabIndex = 9;
            labelCurrentValue.Text = "Current Value:";
            // 
            // toolBar
            // 
			toolBar.BackColor = System.Drawing.SystemColors.Window;
            toolBar.Dock = DockStyle.Top;
            toolBar.Location = new System.Drawing.Point(1, 1);
            toolBar.Margin = new Padding(4);
            toolBar.Name = "toolBar";
            toolBar.Size = new System.Drawing.Size(946, 23);
            toolBar.TabIndex = 1;
            toolBar.Text = "toolBar1";
            // 
            // SequenceDetailsControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            AutoScroll = true;
            AutoScrollMinSize = new System.Drawing.Size(590, 300);
            Controls.Add(navigationBarPanel);
            Margin = new Padding(5);
            Name = "SequenceDetailsControl";
            Size = new System.Drawing.Size(948, 401);
            ((System.ComponentModel.ISupportInitialize)navigationBarPanel).EndInit();
            navigationBarPanel.ResumeLayout(false);
            panelAttributes.ResumeLayout(false);
            groupBoxDetails.ResumeLayout(false);
            groupBoxDetails.PerformLayout();
            ResumeLayout(false);
        }

        /// <summary>
        /// Replaces the fixed designer captions with localized strings after the base class has
        /// localized its own.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            navigationBarPanel.Text = Localizable.Controls.SequenceDetailsControl_navigationBarPanel_Text;
            groupBoxDetails.Text = Localizable.Controls.SequenceDetailsControl_groupBoxDetails_Text;
            labelName.Text = Localizable.Controls.SequenceDetailsControl_labelName_Text;
            labelStartValue.Text = Localizable.Controls.SequenceDetailsControl_labelStartValue_Text;
            labelCurrentValue.Text = Localizable.Controls.SequenceDetailsControl_labelCurrentValue_Text;
            toolBar.Text = Localizable.Controls.SequenceDetailsControl_toolBar_Text;
        }

        #endregion
    }
}
