/*
 * Edits a date filter element in two modes: a relative period picked from a list, kept under the
 * Between operator, or any other operator with date pickers for one or two dates. RefreshView
 * chooses the mode and the visible fields from the element's operator and fills the pickers from
 * RangeFrom and RangeTo. Choosing a relative period writes Between and the period's text into the
 * element, redraws and raises the change event. IncludeFiscals decides whether fiscal periods are
 * listed. The inherited _IsChangedProgrammatically flag is set around every update made by code,
 * so that list refills and redraws are not taken for user edits.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;

using Selmerel.Query;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
	internal class DateFilterElementControl : FilterElementDataTypeBaseControl
	{
		#region Properties
		private bool _includeFiscals;

		[Browsable(false)]
		internal bool IncludeFiscals
		{
			get { return _includeFiscals; }
			set
			{
				// Assigning the current value again does nothing, so the list is not rebuilt
				// without need.
				if (_includeFiscals == value)
					return;
				_includeFiscals = value;
				var selected = comboBoxRelativeDate.SelectedItem;
				InitRelativeDateCombo();
				// The old selection is kept only if the rebuilt list still holds it, for example a
				// fiscal period is dropped once fiscals are turned off.
				if (selected != null && comboBoxRelativeDate.Items.Contains(selected))
				{
					// InitRelativeDateCombo clears the flag when it ends, so it has to be set
					// again here to keep the restored selection from changing the element.
					_IsChangedProgrammatically = true;
					comboBoxRelativeDate.SelectedItem = selected;
					_IsChangedProgrammatically = false;
				}
			}
		}
		#endregion Properties

		#region Constructors

		public DateFilterElementControl()
		{
			InitializeComponent();

			if (DesignMode)
				return;

			// The operator combo gets the Date data type and a list holding Between, the operator
			// that the relative date list uses.
			InitOperatorCombo(comboBoxOtherOperator,
			                  DataType.Date,
			                  new[]
			                  	{
			                  		Operator.Between
			                  	});
			InitRelativeDateCombo();
		}

		#endregion Constructors

		#region Control Visibility Methods

		private void SetLabelsAndVisibility()
		{
			// The operator is looked up again in QbeOperatorList to get its input type, which
			// decides how many date fields are shown.
			var op = QbeOperatorList.Instance[FilterElement.Operator];

			if (op.Operator == Operator.Between)
				SetupRelativeDateControls();
			else
			{
				radioButtonOther.Checked = true;
				comboBoxOtherOperator.SelectedItem = QbeOperatorList.Instance[FilterElement.Operator];
				switch (op.InputType)
				{
					case InputType.Range:
					{
						// Range operators show both pickers, with "From:" on the first one.
						SetFromControlVisibility("From:", true);
						SetToControlVisibility(true);
						break;
					} 
					case InputType.SingleValue:
					{
						SetFromControlVisibility("Date:", true);
                        SetToControlVisibility(false);
						break;
					}
					case InputType.None:
					{
                        SetFromControlVisibility(string.Empty, false);
                        SetToControlVisibility(false);
						break;
					}
				}
				
				// IsNull and IsNotNull take no date, so their labels and value controls are hidden
				// whatever the switch above chose.
				if (op.Operator == Operator.IsNull || op.Operator == Operator.IsNotNull)
				{
					labelFrom.Visible = labelTo.Visible = controlFromValue.Visible = controlToValue.Visible = false;
				}
			}
		}

		private void SetupRelativeDateControls()
		{
			if(FilterElement.Operator == Operator.Between)
			{
				if(FilterElement.RangeFrom != null)
				{
					// RangeFrom holds the text of a relative period, set from its list item's
					// ToString in comboBoxRelativeDate_SelectedIndexChanged, and is looked up
					// again by that text; with no value the ToDate period is selected.
					comboBoxRelativeDate.SelectedItem = QbeDateFilterList.Instance[FilterElement.RangeFrom.ToString()];
				}
				else
				{
					comboBoxRelativeDate.SelectedItem = QbeDateFilterList.Instance[DateFilterType.ToDate];
				}
				radioButtonEqual.Checked = true;
				SetFromControlVisibility(String.Empty, false);
				SetToControlVisibility(false);
			}
		}

		private void SetToControlVisibility(bool isVisible)
		{
			datePickerControlToValue.Visible = isVisible;
			labelTo.Text = Localizable.Strings.To;
			labelTo.Visible = isVisible;

            if (isVisible && FilterElement.RangeTo != null && FilterElement.RangeTo is DateTime)
                datePickerControlToValue.Value = (DateTime) FilterElement.RangeTo;
            else
                datePickerControlToValue.Value = DateTime.Now.AddDays(1).Date;
		}

		private void SetFromControlVisibility(string label, bool isVisible)
		{
			labelFrom.Text = label;
			labelFrom.Visible = isVisible;
			datePickerControlFromValue.Visible = isVisible;

			if (isVisible && FilterElement.RangeFrom != null && FilterElement.RangeFrom is DateTime)
				datePickerControlFromValue.Value = (DateTime) FilterElement.RangeFrom;
			else
				datePickerControlFromValue.Value = DateTime.Now.Date;
		}

        #endregion Control Visibility Methods

        private void comboBoxRelativeDate_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_IsChangedProgrammatically)
                return;

            // Clearing the items sets the index to -1, so only an actual selection changes the
            // element.
            if (comboBoxRelativeDate.SelectedIndex >= 0)
            {
                FilterElement.Operator = Operator.Between;
                SetFrom(comboBoxRelativeDate.SelectedItem.ToString());
                RefreshView();
                RaiseFilterElementValueChanged();
            }
        }

        #region Control Init Methods

        protected override void SetControlFromToValues()
        {
            // A value that is not a DateTime, such as the text of a relative period left from
            // Between, is replaced by the current date and time.
            if (FilterElement.RangeFrom == null || FilterElement.RangeFrom.GetType() != typeof(DateTime))
            {
                SetFrom(DateTime.Now);
            }

            // Only Range operators need an end date, and an existing RangeTo is kept.
            if (QbeOperatorList.Instance[FilterElement.Operator].InputType == InputType.Range && FilterElement.RangeTo == null)
            {
                SetTo(DateTime.Now.AddDays(1).Date);
			}
        }

        protected override object GetControlFromValue()
		{
            return datePickerControlFromValue.Value;
		}

        protected override object GetControlToValue()
        {
            return datePickerControlToValue.Value;
        }

		protected override void InitControls()
		{
			// Each new control is stored in both the inherited field and the typed field here, so
			// the base class and this class work on the same instance.
			controlValue = comboBoxRelativeDate = new ComboBox();
            // DropDownList lets no free text in, so every selection is one of the listed periods.
            comboBoxRelativeDate.DropDownStyle = ComboBoxStyle.DropDownList;

			controlToValue = datePickerControlToValue = new SelmerelDateTimePicker();
			controlFromValue = datePickerControlFromValue = new SelmerelDateTimePicker();

			comboBoxRelativeDate.SelectedIndexChanged += comboBoxRelativeDate_SelectedIndexChanged;
			datePickerControlToValue.ValueChanged += textBoxTo_TextChanged;
			datePickerControlFromValue.ValueChanged += textBoxFrom_TextChanged;

			datePickerControlToValue.Format = DateTimePickerFormat.Short;
			datePickerControlFromValue.Format = DateTimePickerFormat.Short;
		}

		private void InitRelativeDateCombo()
		{
			if (DesignMode)
				return;
            // The flag keeps the clear and refill from being handled as a user selection.
            _IsChangedProgrammatically = true;

			// IncludeFiscals is read each time this runs, and its setter runs this again to refill
			// the list.
			var filters = IncludeFiscals ? QbeDateFilterList.Instance.ToArray() : QbeDateFilterList.Instance.ListWithoutFiscals;
			comboBoxRelativeDate.Items.Clear();
			foreach (var filter in filters)
			{
                comboBoxRelativeDate.Items.Add(filter);
			}

            _IsChangedProgrammatically = false;	
		}

		#endregion Control Init Methods

		#region RefreshView		

		protected override void RefreshView()
		{
			// Setting pickers and combos in SetLabelsAndVisibility fires their change events, so
			// the redraw runs with the flag set.
			_IsChangedProgrammatically = true;

			SetLabelsAndVisibility();

			_IsChangedProgrammatically = false;
		}
		#endregion RefreshView

		#region Localize Strings

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			// This replaces the DisplayMember that the designer sets on the operator combo.
			comboBoxOtherOperator.DisplayMember = Localizable.Controls.DateFilterElementControl_comboBoxOtherOperator_DisplayMember;
			radioButtonEqual.Text = Localizable.Controls.DateFilterElementControl_radioButtonEqual_Text;
		}

		#endregion Localize Strings

		#region Dispose()

		protected override void Dispose(bool disposing)
		{
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
		}

        #endregion Dispose()

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			panelDefaultOptions.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelDefaultOptions
			// 
			this.panelDefaultOptions.Size = new System.Drawing.Size(366, 215);
			// 
			// radioButtonOther
			// 
			this.radioButtonOther.Location = new System.Drawing.Point(13, 33);
			// 
			// comboBoxOtherOperator
			// 
			this.comboBoxOtherOperator.DisplayMember = "Description";
			this.comboBoxOtherOperator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxOtherOperator.Location = new System.Drawing.Point(82, 30);
			// 
			// labelTo
			// 
			this.labelTo.Location = new System.Drawing.Point(28, 82);
			// 
			// labelFrom
			// 
			this.labelFrom.Location = new System.Drawing.Point(29, 57);
			// 
			// datePickerControlToValue
			// 
			this.controlToValue.Location = new System.Drawing.Point(82, 82);
			// 
			// datePickerControlFromValue
			// 
			this.controlFromValue.Location = new System.Drawing.Point(82, 57);
			// 
			// radioButtonEqual
			// 
			this.radioButtonEqual.Location = new System.Drawing.Point(13, 6);
            this.radioButtonEqual.Size = new System.Drawing.Size(56, 17);
            this.radioButtonEqual.Text = "During";
			// 
			// comboBoxRelativeDate
			// 
			this.controlValue.Location = new System.Drawing.Point(82, 5);
			// 
			// DateFilterElementControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "DateFilterElementControl";
			this.Size = new System.Drawing.Size(366, 215);
			panelDefaultOptions.ResumeLayout(false);
			panelDefaultOptions.PerformLayout();
			this.ResumeLayout(false);
			
		}

		/// <summary>
		/// Typed reference to the same combo as the inherited controlValue, created in
		/// InitControls.
		/// </summary>
		private ComboBox comboBoxRelativeDate;
		private DateTimePicker datePickerControlFromValue;
		private DateTimePicker datePickerControlToValue;
		/// <summary>
		/// Container for designer components; Dispose releases it only when disposing from code and
		/// when it was created.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#endregion Component Designer generated code
	}
}
