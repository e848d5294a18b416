/*
 * Edits a real-time schedule by showing its start-up type and transaction flag, and hosting a
 * type-specific sub-editor in a placeholder panel. The Schedule setter accepts only
 * RealTimeScheduleBase instances and calls RefreshView. RefreshView copies the schedule's values
 * into the controls while _Suspended is set, then chooses the sub-editor from the schedule's
 * runtime type. The change handlers write user edits straight back into that same schedule object.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls.ScheduleUI
{
    public class RealTimeJobScheduleControl : BaseUserControl, IScheduleControl
    {
        private Label label1;
        private EnumComboBox comboBoxStartupType;
        private IContainer components;
        private CheckBox checkBoxUseTransaction;
        private Panel panelPlaceHolder;
        private Panel panel1;
        /// <summary>
        /// The edited schedule. It stays null until a compatible schedule is assigned, and the
        /// handlers do nothing while it is null.
        /// </summary>
        private RealTimeScheduleBase _Schedule;
        /// <summary>
        /// True while RefreshView is pushing values into the controls, so the handlers don't write
        /// those values back into the schedule.
        /// </summary>
        private bool _Suspended;

        #region .ctor
        public RealTimeJobScheduleControl()
        {
            InitializeComponent();

            // The combo's items come from the enum. The handler is attached here rather than in
            // InitializeComponent, and it returns early while no schedule is set.
            comboBoxStartupType.EnumType = typeof(RealTimeJobStartupType);
            comboBoxStartupType.SelectedIndexChanged += comboBoxStartupType_SelectedIndexChanged;
        }
        #endregion

        public Schedule Schedule
        {
            get => _Schedule;
            set
            {
                // Null and any non-RealTimeScheduleBase value are ignored, so the previous
                // schedule and view stay as they were.
                if (!(value is RealTimeScheduleBase)) return;

                _Schedule = (RealTimeScheduleBase)value;

                RefreshView();
            }
        }

        private void RefreshView()
        {
            try
            {
                if (_Schedule == null) return;

                // Setting Checked and CurrentEnumValue raises the change events. The flag makes
                // those handlers return instead of writing back.
                _Suspended = true;

                checkBoxUseTransaction.Checked = _Schedule.UseTransaction;
                comboBoxStartupType.CurrentEnumValue = _Schedule.StartType;

                // These are separate checks, and each Show method clears the placeholder first, so
                // the last matching type wins. If none match, the placeholder keeps whatever
                // editor it already held.
                if (_Schedule is RealTimeJobScheduleRest) ShowRestEditor();

                if (_Schedule is RealTimeJobScheduleEvent) ShowEventEditor();

                if (_Schedule is RealTimeJobScheduleSoap) ShowSoapEditor();
            }
            finally
            {
                // Runs even after the early return or an exception, so user edits are never left
                // blocked.
                _Suspended = false;
            }
        }

        /// <summary>
        /// Builds a new editor on each refresh and gives it the same schedule instance, so edits
        /// made in the sub-editor change the object held here.
        /// </summary>
        private void ShowSoapEditor()
        {
            RealTImeSchdeuleSOAPEditor soapEditor = new RealTImeSchdeuleSOAPEditor();
            soapEditor.Dock = DockStyle.Fill;
            soapEditor.Schedule = Schedule;
            panelPlaceHolder.Controls.Clear();
            panelPlaceHolder.Controls.Add(soapEditor);
        }

        private void ShowEventEditor()
        {
            RealTimeScheduleEventEditor eventEditor = new RealTimeScheduleEventEditor();
            eventEditor.Dock = DockStyle.Fill;
            eventEditor.Schedule = Schedule;
            panelPlaceHolder.Controls.Clear();
            panelPlaceHolder.Controls.Add(eventEditor);
        }

        private void ShowRestEditor()
        {
            RealTimeScheduleRESTEditor restEditor = new RealTimeScheduleRESTEditor();
            restEditor.Dock = DockStyle.Fill;
            restEditor.Schedule = Schedule;
            panelPlaceHolder.Controls.Clear();
            panelPlaceHolder.Controls.Add(restEditor);
        }

        private void comboBoxStartupType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The guard skips programmatic updates from RefreshView and any change made before a
            // schedule is assigned.
            if (_Suspended || _Schedule == null) return;

            _Schedule.StartType = (RealTimeJobStartupType)comboBoxStartupType.CurrentEnumValue;
        }

        private void checkBoxUseTransaction_CheckedChanged(object sender, EventArgs e)
        {
            if (_Suspended || _Schedule == null) return;

            _Schedule.UseTransaction = checkBoxUseTransaction.Checked;
        }

        /// <summary>
        /// Replaces the designer's default English texts with localized resources.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            label1.Text = Localizable.Controls.RealTimeJobScheduleControl_label1_Text;
            checkBoxUseTransaction.Text = Localizable.Controls.RealTimeJobScheduleControl_checkBoxUseTransaction_Text;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only the checkbox handler is wired here; the combo handler is attached in the
        /// constructor after EnumType is set.
        /// </summary>
        private void InitializeComponent()
        {
            label1 = new Label();
            comboBoxStartupType = new EnumComboBox();
            checkBoxUseTransaction = new CheckBox();
            panelPlaceHolder = new Panel();
            panel1 = new Panel();
            base.SuspendLayout();
            label1.AutoEllipsis = true;
            label1.BackColor = SystemColors.Window;
            label1.Location = new System.Drawing.Point(19, 6);
            label1.Margin = new Padding(4, 0, 4, 0);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(164, 21);
            label1.TabIndex = 3;
            label1.Text = "Start-up Type:";
            comboBoxStartupType.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            comboBoxStartupType.AutoCompleteSource = AutoCompleteSource.ListItems;
            comboBoxStartupType.BackColor = SystemColors.Window;
            comboBoxStartupType.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxStartupType.FormattingEnabled = true;
            comboBoxStartupType.Location = new System.Drawing.Point(191, 3);
            comboBoxStartupType.Margin = new Padding(4);
            comboBoxStartupType.Name = "comboBoxStartupType";
            comboBoxStartupType.Size = new System.Drawing.Size(201, 24);
            comboBoxStartupType.TabIndex = 2;
            checkBoxUseTransaction.AutoSize = true;
            checkBoxUseTransaction.BackColor = SystemColors.Window;
            checkBoxUseTransaction.Location = new System.Drawing.Point(23, 36);
            checkBoxUseTransaction.Margin = new Padding(4);
            checkBoxUseTransaction.Name = "checkBoxUseTransaction";
            checkBoxUseTransaction.Size = new System.Drawing.Size(134, 21);
            checkBoxUseTransaction.TabIndex = 10;
            checkBoxUseTransaction.Text = "Use Transaction";
            checkBoxUseTransaction.UseVisualStyleBackColor = false;
            checkBoxUseTransaction.CheckedChanged += checkBoxUseTransaction_CheckedChanged;
            panelPlaceHolder.BackColor = SystemColors.Window;
            panelPlaceHolder.Location = new System.Drawing.Point(23, 76);
            panelPlaceHolder.Margin = new Padding(4);
            panelPlaceHolder.Name = "panelPlaceHolder";
            panelPlaceHolder.Size = new System.Drawing.Size(369, 123);
            panelPlaceHolder.TabIndex = 11;
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new System.Drawing.Point(0, 0);
            panel1.Name = "panel1";
            panel1.Controls.Add(panelPlaceHolder);
            panel1.Controls.Add(label1);
            panel1.Controls.Add(comboBoxStartupType);
            panel1.Controls.Add(checkBoxUseTransaction);
            panel1.Size = new System.Drawing.Size(561, 309);
            panel1.TabIndex = 12;
            base.AutoScaleDimensions = new System.Drawing.SizeF(8f, 16f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(panel1);
            base.Margin = new Padding(4);
            base.Name = "RealTimeJobScheduleControl";
            base.Size = new System.Drawing.Size(561, 309);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
