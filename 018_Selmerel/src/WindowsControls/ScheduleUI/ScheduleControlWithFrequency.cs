/*
 * A WinForms control that lets the user pick a schedule frequency from a drop-down and shows the
 * matching editor for that schedule below it. Picking an entry replaces Schedule with a new
 * instance of the matching type, but only when the type changes, and raises the instance-changed
 * event. RefreshView works the other way: it sets the drop-down text from the current Schedule and
 * rebuilds the hosted editor. The list is built once in the constructor, and
 * HideFileDroppedSchedule can later remove the file-drop entry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using static Selmerel.Localization.Localizable;

namespace Selmerel.WindowsControls.ScheduleUI
{
	public class ScheduleControlWithFrequency : BaseScheduleControl
	{
		/// <summary>
		/// The editor now shown in panelHost. It is replaced on every SetScheduleControl call and
		/// is null when GetControl finds no editor for the schedule.
		/// </summary>
		IScheduleControl _ScheduleControl;
        private System.ComponentModel.IContainer components;
        public TableLayoutPanel tableFrequency;
        private GroupBox groupBox1;
        private Panel panelHost;
        private ComboBox comboBoxFrequency;
        public Label labelFrequency;

		public ScheduleControlWithFrequency()
		{
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            if (DesignMode) return;

            FillFrequencyCombo();
			// The handler is attached only after FillFrequencyCombo. Binding the list and
			// preselecting Daily therefore creates no Schedule.
			comboBoxFrequency.SelectedIndexChanged += ComboBoxFrequency_SelectedIndexChanged;
			comboBoxFrequency.MouseWheel += ComboBoxFrequency_MouseWheel;
		}

		/// <summary>
		/// Marks every wheel event over the drop-down as handled, so scrolling the page cannot
		/// change the frequency.
		/// </summary>
		private void ComboBoxFrequency_MouseWheel(object sender, MouseEventArgs e)
		{
			((HandledMouseEventArgs)e).Handled = true;
		}

		private void FillFrequencyCombo()
		{
			string[] frequencies = { Strings.Once, Strings.Hourly, Strings.Daily, Strings.Weekly, Strings.Monthly, Strings.WhenFileIsDropped, Strings.Continuous };
			comboBoxFrequency.DataSource = FilterLicensedFrequencies(frequencies);
			comboBoxFrequency.Text = Strings.Daily;
		}

		/// <summary>
		/// Copies the given entries and adds Submission only when the package licenses it. The
		/// seven fixed entries become eight when it is licensed.
		/// </summary>
		private string[] FilterLicensedFrequencies(string[] freqs)
		{
			var list = new List<string>();
			foreach (var freq in freqs)
			{
				list.Add(freq);
			}

			if (JaldaLinContext.LicenseManager.CurrentPackage.IsItemLicensed("Submission"))
			{
				list.Add(Strings.Submission);
			}
			
			return list.ToArray();
		}
	    /// <summary>
	    /// Rebinds the list without the file-drop entry and puts the previous text back. Does
	    /// nothing when the DataSource is not a string array.
	    /// </summary>
	    public void HideFileDroppedSchedule()
	    {
		    var source = comboBoxFrequency.DataSource as string[];
		    if (source == null) return;
		    var remaining = new List<string>(source);
		    remaining.Remove(Strings.WhenFileIsDropped);
		    string current = comboBoxFrequency.Text;
		    // The handler is detached so that rebinding and restoring the text cannot replace the
		    // current Schedule.
		    comboBoxFrequency.SelectedIndexChanged -= ComboBoxFrequency_SelectedIndexChanged;
		    comboBoxFrequency.DataSource = remaining.ToArray();
		    comboBoxFrequency.Text = current;
		    comboBoxFrequency.SelectedIndexChanged += ComboBoxFrequency_SelectedIndexChanged;
	    }

        void ComboBoxFrequency_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Selection changes are ignored while the inherited _Refreshing flag is set.
            if (_Refreshing) return;

            Type type = null;
            if (comboBoxFrequency.Text == Strings.Once)
                type = typeof(RunOnceSchedule);
            else if (comboBoxFrequency.Text == Strings.Hourly)
                type = typeof(HourlySchedule);
            else if (comboBoxFrequency.Text == Strings.Daily)
                type = typeof(DailySchedule);
            else if (comboBoxFrequency.Text == Strings.Weekly)
                type = typeof(WeeklySchedule);
            else if (comboBoxFrequency.Text == Strings.Monthly)
                type = typeof(MonthlySchedule);
            else if (comboBoxFrequency.Text == Strings.WhenFileIsDropped)
                type = typeof(RunOnFileDropSchedule);
			else if (comboBoxFrequency.Text == Strings.Continuous)
				type = typeof(RunContinuouslySchedule);
			else if (comboBoxFrequency.Text == Strings.Submission)
				type = typeof(RunOnSubmissionSchedule);

			// A Schedule is only replaced when its type differs from the chosen one. Picking the
			// same frequency again keeps its settings.
			if (Schedule == null || Schedule.GetType() != type)
            {
                Schedule = (Schedule)Activator.CreateInstance(type);
                RaiseInstanceChangedEvent();
            }
        }

        /// <summary>
        /// Copied onto a file-drop editor in SetScheduleControl, so it must be set before the next
        /// refresh to take effect.
        /// </summary>
        public bool IsShowingTransfer { get; set; }

        /// <summary>
        /// Sets the drop-down text from the Schedule type. If this fires the selection handler, the
        /// type matches and Schedule is kept.
        /// </summary>
        void SetRadioButton()
		{
            if (Schedule == null) return;

			if (Schedule is RunOnceSchedule)
				comboBoxFrequency.Text = Strings.Once;
			else if (Schedule is HourlySchedule)
				comboBoxFrequency.Text = Strings.Hourly;
			else if (Schedule is DailySchedule)
				comboBoxFrequency.Text = Strings.Daily;
			else if (Schedule is WeeklySchedule)
				comboBoxFrequency.Text = Strings.Weekly;
			else if (Schedule is MonthlySchedule)
				comboBoxFrequency.Text = Strings.Monthly;
			else if (Schedule is RunOnSubmissionSchedule)
				comboBoxFrequency.Text = Strings.Submission;
			else if (Schedule is RunOnFileDropSchedule)
				comboBoxFrequency.Text = Strings.WhenFileIsDropped;
			else if (Schedule is RunContinuouslySchedule)
				comboBoxFrequency.Text = Strings.Continuous;
		}

		/// <summary>
		/// Sets the drop-down first, then builds the editor for the same Schedule.
		/// </summary>
		protected override void RefreshView()
		{
			SetRadioButton();
			SetScheduleControl();
		}
		/// <summary>
		/// Builds a new editor on each refresh. When none matches, the panel is emptied and left
		/// blank.
		/// </summary>
		void SetScheduleControl()
		{
			_ScheduleControl = GetControl(Schedule);
			if (_ScheduleControl == null)
			{
				panelHost.Controls.Clear();
				return;
			}

            // IsShowingTransfer is set before the editor receives its Schedule.
            if(_ScheduleControl is RunOnFileDropScheduleControl)
            {
                (_ScheduleControl as RunOnFileDropScheduleControl).IsShowingTransfer = IsShowingTransfer;
            }

			var control = _ScheduleControl as UserControl;

			_ScheduleControl.Schedule = Schedule;
			control.Dock = DockStyle.Fill;

			// Layout is suspended so that clearing and adding the editor cause only one layout
			// pass.
			panelHost.SuspendLayout();
			panelHost.Controls.Clear();
			panelHost.Controls.Add(control);
			panelHost.ResumeLayout();
		}

		/// <summary>
		/// Type tests run in this order and the first match wins. RealTimeJobScheduleRest gets an
		/// editor but has no drop-down entry, so SetRadioButton leaves the text as it is.
		/// </summary>
		private IScheduleControl GetControl(Schedule schedule)
        {
			if (schedule is RunOnceSchedule)
				return new RunOnceScheduleControl();

            if (schedule is HourlySchedule)
                return new HourlyScheduleControl();

            if (schedule is DailySchedule)
                return new DailyScheduleControl();

            if (schedule is WeeklySchedule)
                return new WeeklyScheduleControl();

            if (schedule is MonthlySchedule)
                return new MonthlyScheduleControl();

			if (schedule is RunOnSubmissionSchedule)
				return new RunOnSubmissionScheduleControl();

			if(schedule is RunOnFileDropSchedule)            
                return new RunOnFileDropScheduleControl();

            if(schedule is RealTimeJobScheduleRest)
                return new RealTimeJobScheduleControl();

            if(schedule is RunContinuouslySchedule)
                return new RunContinuouslyScheduleControl();


            // A null schedule returns null silently. Any other type with no match shows an error
            // naming that type.
            if (schedule == null) return null;
            InfoBox.ShowError(String.Format(Messages.Error_UnexpectedScheduleTypeP0Encountered.Text, schedule.GetType().Name));
            return null;
        }

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			// Only the frequency label is localized here. The drop-down entries come from Strings
			// when the list is filled.
			labelFrequency.Text = Selmerel.Localization.Localizable.Controls.ScheduleControlWithFilePath_labelFrequency_Text;
		}

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            tableFrequency = new TableLayoutPanel();
            groupBox1 = new GroupBox();
            panelHost = new Panel();
            comboBoxFrequency = new ComboBox();
            labelFrequency = new Label();
            tableFrequency.SuspendLayout();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // tableFrequency
            // 
            tableFrequency.BackColor = SystemColors.Window;
            tableFrequency.ColumnCount = 2;
            tableFrequency.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80F));
            tableFrequency.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableFrequency.Controls.Add(groupBox1, 1, 1);
            tableFrequency.Controls.Add(comboBoxFrequency, 1, 0);
            tableFrequency.Controls.Add(labelFrequency, 0, 0);
            tableFrequency.Dock = DockStyle.Top;
            tableFrequency.Location = new System.Drawing.Point(0, 0);
            tableFrequency.Name = "tableFrequency";
            tableFrequency.RowCount = 2;
            tableFrequency.RowStyles.Add(new RowStyle());
            tableFrequency.RowStyles.Add(new RowStyle());
            tableFrequency.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tableFrequency.Size = new System.Drawing.Size(680, 368);
            tableFrequency.TabIndex = 0;
            // 
            // groupBox1
            // 
            groupBox1.BackColor = SystemColors.Window;
            tableFrequency.SetColumnSpan(groupBox1, 2);
            groupBox1.Controls.Add(panelHost);
            groupBox1.Dock = DockStyle.Fill;
            groupBox1.Location = new System.Drawing.Point(3, 30);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(674, 335);
            groupBox1.TabIndex = 2;
            groupBox1.TabStop = false;
            // 
            // panelHost
            // 
            panelHost.BackColor = SystemColors.Window;
            panelHost.Dock = DockStyle.Fill;
            panelHost.Location = new System.Drawing.Point(3, 16);
            panelHost.Name = "panelHost";
            panelHost.Padding = new Padding(3);
            panelHost.Size = new System.Drawing.Size(668, 316);
            panelHost.TabIndex = 0;
            // 
            // comboBoxFrequency
            // 
            comboBoxFrequency.BackColor = SystemColors.Window;
            comboBoxFrequency.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxFrequency.FormattingEnabled = true;
            comboBoxFrequency.Location = new System.Drawing.Point(83, 3);
            comboBoxFrequency.Name = "comboBoxFrequency";
            comboBoxFrequency.Size = new System.Drawing.Size(200, 21);
            comboBoxFrequency.TabIndex = 1;
            // 
            // labelFrequency
            // 
            labelFrequency.Anchor = AnchorStyles.Left;
            labelFrequency.AutoSize = true;
            labelFrequency.Location = new System.Drawing.Point(3, 7);
            labelFrequency.Name = "labelFrequency";
            labelFrequency.Size = new System.Drawing.Size(60, 13);
            labelFrequency.TabIndex = 3;
            labelFrequency.Text = "Frequency:";
            // 
            // ScheduleControlWithFrequency
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tableFrequency);
            Name = "ScheduleControlWithFrequency";
            Size = new System.Drawing.Size(680, 368);
            tableFrequency.ResumeLayout(false);
            tableFrequency.PerformLayout();
            groupBox1.ResumeLayout(false);
            ResumeLayout(false);

		}

        #endregion
    }
}
