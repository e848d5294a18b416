/*
 * Edits the resource name and RestMethod of a RealTimeJobScheduleRest, usually hosted inside
 * RealTimeJobScheduleControl. The setter accepts only that type, then RefreshView fills the text
 * box and combo while _Suspended blocks the handlers. The handlers wired in InitializeComponent
 * write each user change directly into the shared schedule object.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls.ScheduleUI
{
    public class RealTimeScheduleRESTEditor : BaseUserControl, IScheduleControl
    {
        private IContainer components;
        private GroupBox groupBoxWebService;
        private Label label4;
        private TextBox textBoxResourceName;
        private EnumComboBox enumComboBoxRestMethod;
        private Label labelRestMethod;
        private RealTimeJobScheduleRest _Schedule;
        private bool _Suspended;

        #region .ctor
        public RealTimeScheduleRESTEditor()
        {
            InitializeComponent();

            enumComboBoxRestMethod.EnumType = typeof(RestMethod);
        }
        #endregion

        public Schedule Schedule
        {
            get => _Schedule;
            set
            {
                // Any other schedule type, and null, is ignored, keeping the current schedule and
                // displayed values.
                if (!(value is RealTimeJobScheduleRest)) return;

                _Schedule = (RealTimeJobScheduleRest)value;

                RefreshView();
            }
        }

        private void RefreshView()
        {
            try
            {
                if (_Schedule == null) return;

                // Filling the controls raises TextChanged and SelectedIndexChanged. This flag
                // keeps those programmatic changes from being copied back.
                _Suspended = true;

                enumComboBoxRestMethod.CurrentEnumValue = _Schedule.RestMethod;
                textBoxResourceName.Text = _Schedule.ResourceName;
            }
            finally
            {
                // Cleared in finally, so it is reset after the null return or a failure while
                // filling the controls.
                _Suspended = false;
            }
        }

        /// <summary>
        /// Runs on every keystroke, so the schedule always holds the current text; clearing the box
        /// stores an empty string.
        /// </summary>
        private void textBoxResourceName_TextChanged(object sender, EventArgs e)
        {
            if (_Suspended || _Schedule == null) return;

            _Schedule.ResourceName = textBoxResourceName.Text;
        }

        private void enumComboBoxRestMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Suspended || _Schedule == null) return;

            // CurrentEnumValue is cast to RestMethod, the enum type assigned to the combo in the
            // constructor.
            _Schedule.RestMethod = (RestMethod)enumComboBoxRestMethod.CurrentEnumValue;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            label4.Text = Localizable.Controls.RealTimeScheduleRESTEditor_label4_Text;
            labelRestMethod.Text = Localizable.Controls.RealTimeScheduleRESTEditor_labelRestMethod_Text;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both handlers are attached here, before any schedule exists, so they return early until
        /// the Schedule setter runs.
        /// </summary>
        private void InitializeComponent()
        {
            groupBoxWebService = new GroupBox();
            label4 = new Label();
            textBoxResourceName = new TextBox();
            enumComboBoxRestMethod = new EnumComboBox();
            labelRestMethod = new Label();
            groupBoxWebService.SuspendLayout();
            base.SuspendLayout();
            groupBoxWebService.BackColor = SystemColors.Window;
            groupBoxWebService.Controls.Add(label4);
            groupBoxWebService.Controls.Add(textBoxResourceName);
            groupBoxWebService.Controls.Add(enumComboBoxRestMethod);
            groupBoxWebService.Controls.Add(labelRestMethod);
            groupBoxWebService.Dock = DockStyle.Fill;
            groupBoxWebService.Location = new System.Drawing.Point(0, 0);
            groupBoxWebService.Margin = new Padding(4);
            groupBoxWebService.Name = "groupBoxWebService";
            groupBoxWebService.Padding = new Padding(4);
            groupBoxWebService.Size = new System.Drawing.Size(465, 132);
            groupBoxWebService.TabIndex = 14;
            groupBoxWebService.TabStop = false;
            label4.AutoEllipsis = true;
            label4.BackColor = SystemColors.Window;
            label4.Location = new System.Drawing.Point(11, 27);
            label4.Margin = new Padding(4, 0, 4, 0);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(175, 21);
            label4.TabIndex = 11;
            label4.Text = "Resource Name:";
            textBoxResourceName.BackColor = SystemColors.Window;
            textBoxResourceName.Location = new System.Drawing.Point(194, 24);
            textBoxResourceName.Margin = new Padding(4);
            textBoxResourceName.Name = "textBoxResourceName";
            textBoxResourceName.Size = new System.Drawing.Size(201, 22);
            textBoxResourceName.TabIndex = 12;
            textBoxResourceName.TextChanged += textBoxResourceName_TextChanged;
            enumComboBoxRestMethod.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            enumComboBoxRestMethod.AutoCompleteSource = AutoCompleteSource.ListItems;
            enumComboBoxRestMethod.BackColor = SystemColors.Window;
            enumComboBoxRestMethod.DropDownStyle = ComboBoxStyle.DropDownList;
            enumComboBoxRestMethod.FormattingEnabled = true;
            enumComboBoxRestMethod.Location = new System.Drawing.Point(194, 59);
            enumComboBoxRestMethod.Margin = new Padding(4);
            enumComboBoxRestMethod.Name = "enumComboBoxRestMethod";
            enumComboBoxRestMethod.Size = new System.Drawing.Size(201, 24);
            enumComboBoxRestMethod.TabIndex = 4;
            enumComboBoxRestMethod.SelectedIndexChanged += enumComboBoxRestMethod_SelectedIndexChanged;
            labelRestMethod.AutoEllipsis = true;
            labelRestMethod.BackColor = SystemColors.Window;
            labelRestMethod.Location = new System.Drawing.Point(11, 62);
            labelRestMethod.Margin = new Padding(4, 0, 4, 0);
            labelRestMethod.Name = "labelRestMethod";
            labelRestMethod.Size = new System.Drawing.Size(175, 21);
            labelRestMethod.TabIndex = 5;
            labelRestMethod.Text = "Rest Method:";
            base.AutoScaleDimensions = new System.Drawing.SizeF(8f, 16f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(groupBoxWebService);
            base.Margin = new Padding(4);
            base.Name = "RealTimeScheduleRESTEditor";
            base.Size = new System.Drawing.Size(465, 132);
            groupBoxWebService.ResumeLayout(false);
            groupBoxWebService.PerformLayout();
            base.ResumeLayout(false);
        }
    }
}
