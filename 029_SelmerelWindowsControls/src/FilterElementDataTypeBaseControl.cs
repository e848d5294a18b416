/*
 * A base user control that edits one FilterElement. The "=" radio button pairs with a single value
 * control, and the "Other" radio button pairs with an operator combo and From/To controls. Each
 * user edit passes through a handler that is skipped while _IsChangedProgrammatically is set. The
 * handler writes the operator and range values into the FilterElement, turns any FilterException
 * into its ErrorMessage, and then raises FilterElementValueChanged. Subclasses can replace the
 * value controls and getters and fill in RefreshView.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Localization;
using Selmerel.Query;
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
	internal class FilterElementDataTypeBaseControl : BaseUserControl, IFilterElementControl
	{
		/// <summary>
		/// This event is raised through RaiseFilterElementValueChanged after a user edit has been
		/// written to FilterElement.
		/// </summary>
		public event FilterElementValueChanged FilterElementValueChanged;
		/// <summary>
		/// While this is true, every handler below skips writing to FilterElement and raising the
		/// event. Code can set it around assignments that load the controls from the element.
		/// </summary>
		protected bool _IsChangedProgrammatically = false;
		
		protected ComboBox comboBoxOtherOperator;
		protected Control controlFromValue;
		protected Control controlToValue;
		public Control controlValue;
		protected Label labelFrom;
		protected Label labelTo;
		protected Panel panelDefaultOptions;
		public RadioButton radioButtonEqual;
		protected RadioButton radioButtonOther;

		public FilterElementDataTypeBaseControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// InitializeComponent calls this before adding the three controls to the panel, so an
		/// override can supply other control types. The override runs inside the base constructor,
		/// before any derived constructor body.
		/// </summary>
		protected virtual void InitControls()
		{
			controlValue = new TextBox();
			controlToValue = new TextBox();
			controlFromValue = new TextBox();
			controlValue.TextChanged += textBoxValue_TextChanged; 
			controlToValue.TextChanged += textBoxTo_TextChanged; 
			controlFromValue.TextChanged += textBoxFrom_TextChanged;
		}

		private void InitializeComponent()
		{
		    this.panelDefaultOptions = new System.Windows.Forms.Panel();
		    this.radioButtonEqual = new System.Windows.Forms.RadioButton();
		    this.labelTo = new System.Windows.Forms.Label();
		    this.labelFrom = new System.Windows.Forms.Label();
		    this.radioButtonOther = new System.Windows.Forms.RadioButton();
		    this.comboBoxOtherOperator = new System.Windows.Forms.ComboBox();
			this.InitControls();
		    this.panelDefaultOptions.SuspendLayout();
		    this.SuspendLayout();
		    this.panelDefaultOptions.Controls.Add(this.radioButtonEqual);
		    this.panelDefaultOptions.Controls.Add(this.controlValue);
		    this.panelDefaultOptions.Controls.Add(this.labelTo);
		    this.panelDefaultOptions.Controls.Add(this.labelFrom);
		    this.panelDefaultOptions.Controls.Add(this.controlToValue);
		    this.panelDefaultOptions.Controls.Add(this.controlFromValue);
		    this.panelDefaultOptions.Controls.Add(this.radioButtonOther);
		    this.panelDefaultOptions.Controls.Add(this.comboBoxOtherOperator);
		    this.panelDefaultOptions.Dock = System.Windows.Forms.DockStyle.Fill;
		    this.panelDefaultOptions.Location = new System.Drawing.Point(0, 0);
		    this.panelDefaultOptions.Name = "panelDefaultOptions";
		    this.panelDefaultOptions.Size = new System.Drawing.Size(241, 112);
		    this.panelDefaultOptions.TabIndex = 0;
		    // 
		    // radioButtonEqual
		    // 
		    this.radioButtonEqual.AutoSize = true;
		    this.radioButtonEqual.Checked = true;
		    this.radioButtonEqual.Location = new System.Drawing.Point(15, 8);
		    this.radioButtonEqual.Name = "radioButtonEqual";
		    this.radioButtonEqual.Size = new System.Drawing.Size(31, 17);
		    this.radioButtonEqual.TabIndex = 18;
		    this.radioButtonEqual.TabStop = true;
		    this.radioButtonEqual.Text = "=";
		    this.radioButtonEqual.UseVisualStyleBackColor = true;
		    this.radioButtonEqual.CheckedChanged += new System.EventHandler(this.radioButtonEqual_CheckedChanged);
		    // 
		    // controlValue
		    // 
		    this.controlValue.Location = new System.Drawing.Point(76, 8);
		    this.controlValue.Name = "textBoxValue";
		    this.controlValue.Size = new System.Drawing.Size(155, 20);
		    this.controlValue.TabIndex = 17;
		    // 
		    // labelTo
		    // 
		    this.labelTo.AutoSize = true;
		    this.labelTo.Location = new System.Drawing.Point(28, 88);
		    this.labelTo.Name = "labelTo";
		    this.labelTo.Size = new System.Drawing.Size(35, 13);
		    this.labelTo.TabIndex = 16;
		    this.labelTo.Text = "label2";
		    // 
		    // labelFrom
		    // 
		    this.labelFrom.AutoSize = true;
		    this.labelFrom.Location = new System.Drawing.Point(29, 62);
		    this.labelFrom.Name = "labelFrom";
		    this.labelFrom.Size = new System.Drawing.Size(35, 13);
		    this.labelFrom.TabIndex = 15;
		    this.labelFrom.Text = "label1";
		    // 
		    // controlToValue
		    // 
		    this.controlToValue.Location = new System.Drawing.Point(76, 84);
		    this.controlToValue.Name = "textBoxTo";
		    this.controlToValue.Size = new System.Drawing.Size(155, 20);
		    this.controlToValue.TabIndex = 14;
		    // 
		    // controlFromValue
		    // 
		    this.controlFromValue.Location = new System.Drawing.Point(76, 58);
		    this.controlFromValue.Name = "textBoxFrom";
		    this.controlFromValue.Size = new System.Drawing.Size(155, 20);
		    this.controlFromValue.TabIndex = 13;
		    // 
		    // radioButtonOther
		    // 
		    this.radioButtonOther.AutoSize = true;
		    this.radioButtonOther.Location = new System.Drawing.Point(13, 35);
		    this.radioButtonOther.Name = "radioButtonOther";
		    this.radioButtonOther.Size = new System.Drawing.Size(54, 17);
		    this.radioButtonOther.TabIndex = 7;
		    this.radioButtonOther.TabStop = true;
		    this.radioButtonOther.Text = "Other:";
		    this.radioButtonOther.UseVisualStyleBackColor = true;
		    this.radioButtonOther.CheckedChanged += new System.EventHandler(this.radioButtonOther_CheckedChanged);
		    // 
		    // comboBoxOtherOperator
		    // 
		    this.comboBoxOtherOperator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		    this.comboBoxOtherOperator.FormattingEnabled = true;
		    this.comboBoxOtherOperator.Location = new System.Drawing.Point(76, 33);
		    this.comboBoxOtherOperator.Name = "comboBoxOtherOperator";
		    this.comboBoxOtherOperator.Size = new System.Drawing.Size(155, 21);
		    this.comboBoxOtherOperator.TabIndex = 8;
		    this.comboBoxOtherOperator.SelectedIndexChanged += new System.EventHandler(this.comboBoxOtherOperator_SelectedIndexChanged);
		    // 
		    // FilterElementDataTypeBaseControl
		    // 
		    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		    this.Controls.Add(this.panelDefaultOptions);
		    this.Name = "FilterElementDataTypeBaseControl";
		    this.Size = new System.Drawing.Size(241, 112);
		    this.panelDefaultOptions.ResumeLayout(false);
		    this.panelDefaultOptions.PerformLayout();
		    this.ResumeLayout(false);

		}

		FilterElement _FilterElement;

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public FilterElement FilterElement
		{
			get
			{
				return _FilterElement;
			}
			// A null element is stored without a refresh, and any non-null element triggers
			// RefreshView.
			set
			{
				_FilterElement = value;
				if (_FilterElement != null)
				{
					RefreshView();	
				}
			}
		}

		/// <summary>
		/// The method refills the box from the operator list for the type. For each excluded
		/// operator, it then removes only the first item carrying that operator, and operators that
		/// are absent are ignored. In design mode the box is left untouched.
		/// </summary>
		protected void InitOperatorCombo(ComboBox box, DataType type, params Operator[] toExclude)
		{
			if (DesignMode)
				return;
			box.Items.Clear();
			foreach (QbeOperator item in QbeOperatorList.Instance.GetQbeOperatorList(type))
			{
                box.Items.Add(item);
			}
			for (int i = 0; i < toExclude.GetLength(0); i++)
			{
				for (int j = 0; j < box.Items.Count; j++)
				{
					if (toExclude[i] == ((QbeOperator)box.Items[j]).Operator)
					{
						box.Items.RemoveAt(j);
						break;
					}
				}
			}
		}

		protected string GetString(object value)
		{
			if (value != null)
				return value.ToString();
			else
				return string.Empty;
		}

		/// <summary>
		/// A single value is stored as RangeFrom, so the "=" case and the lower bound share one
		/// slot.
		/// </summary>
		protected void SetValue(object value)
		{
			SetFrom(value);
		}

		/// <summary>
		/// A successful set also clears any earlier message, including one left by SetTo.
		/// </summary>
		protected void SetFrom(object value)
		{
			try
			{
				FilterElement.RangeFrom = value;
				FilterElement.ErrorMessage = null;
			}
			catch (FilterException ex)
			{
				FilterElement.ErrorMessage = ex.Message;
			}
		}

		protected void SetTo(object value)
		{
			try
			{
				FilterElement.RangeTo = value;
				FilterElement.ErrorMessage = null;
			}
			catch (FilterException ex)
			{
				FilterElement.ErrorMessage = ex.Message;
			}
		}

		/// <summary>
		/// This acts only when the button becomes checked. Boolean elements get FlagEqual instead
		/// of EqualTo.
		/// </summary>
		protected virtual void radioButtonEqual_CheckedChanged(object sender, EventArgs e)
		{
			if ((_IsChangedProgrammatically == false) && (radioButtonEqual.Checked == true))
			{
				if (FilterElement.DataType == DataType.Boolean)
				{
					FilterElement.Operator = Query.Operator.FlagEqual;
				}
				else 
				{
					FilterElement.Operator = Query.Operator.EqualTo;
				}
				
				SetFrom(GetControlValue());
				RaiseFilterElementValueChanged();
				HideOtherOperatorControls();
			}
		}

		protected virtual void comboBoxOtherOperator_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_IsChangedProgrammatically == true)
				return;
			// A cleared selection (index -1) changes nothing.
			if (comboBoxOtherOperator.SelectedIndex >= 0)
			{
				FilterElement.Operator = ((QbeOperator)comboBoxOtherOperator.SelectedItem).Operator;
				SetControlFromToValues();
				RaiseFilterElementValueChanged();
				RefreshView();
			}
		}
	
		private void radioButtonOther_CheckedChanged(object sender, EventArgs e)
		{
			if (_IsChangedProgrammatically == true)
				return;

			// With no combo selection, String falls back to PartialMatch, and Date, Real, Integer
			// and Boolean fall back to GreaterThan. Any other type keeps its current operator.
			if (radioButtonOther.Checked == true)
			{
				if (comboBoxOtherOperator.SelectedIndex >= 0)
				{
					FilterElement.Operator = ((QbeOperator) comboBoxOtherOperator.SelectedItem).Operator;
				}
				 
				else if (comboBoxOtherOperator.SelectedIndex < 0 && FilterElement.DataType == DataType.String) 
				{
					FilterElement.Operator = QbeOperatorList.Instance[Query.Operator.PartialMatch].Operator;
				}
				else if (comboBoxOtherOperator.SelectedIndex < 0)
				{
					if (FilterElement.DataType == DataType.Date  ||
					    FilterElement.DataType == DataType.Real    ||
					    FilterElement.DataType == DataType.Integer       ||
					    FilterElement.DataType == DataType.Boolean)
					{
						FilterElement.Operator = QbeOperatorList.Instance[Query.Operator.GreaterThan].Operator;
					}
				}
				
				SetControlFromToValues();
				RaiseFilterElementValueChanged();
				RefreshView();
			}

		}

		/// <summary>
		/// RangeFrom is set directly from Text, so success does not clear ErrorMessage, and a
		/// failure there skips RangeTo. RangeTo is written through SetTo only when the operator's
		/// input type is Range.
		/// </summary>
		protected virtual void SetControlFromToValues()
		{
			try
			{
				FilterElement.RangeFrom = controlFromValue.Text;
				if (QbeOperatorList.Instance[FilterElement.Operator].InputType == Query.InputType.Range)
                	SetTo(controlToValue.Text);
			}
			catch (FilterException ex)
			{
				FilterElement.ErrorMessage = ex.Message;
			}
        }
        
		/// <summary>
		/// Overrides can return typed values from other control types instead of raw text.
		/// </summary>
		protected virtual object GetControlFromValue()
		{
			return controlFromValue.Text;
		}

		protected virtual object GetControlToValue()
		{
			return controlToValue.Text;
		}

		protected virtual object GetControlValue()
		{
			return controlValue.Text;
		}

		private void textBoxValue_TextChanged(object sender, EventArgs e)
		{
			if (_IsChangedProgrammatically == false)
			{
				SetValue(GetControlValue());
				RaiseFilterElementValueChanged();
			}
		}

		protected void textBoxFrom_TextChanged(object sender, EventArgs e)
		{
			if (_IsChangedProgrammatically == false)
			{
				// The combo's operator is re-applied before the value is stored, so typing also
				// commits the chosen operator.
				if (comboBoxOtherOperator.SelectedIndex >= 0)
					FilterElement.Operator = ((QbeOperator) comboBoxOtherOperator.SelectedItem).Operator;
				SetValue(GetControlFromValue());
				RaiseFilterElementValueChanged();
			}
		}

		protected void textBoxTo_TextChanged(object sender, EventArgs e)
		{
			if (_IsChangedProgrammatically == false)
			{
				if (comboBoxOtherOperator.SelectedIndex >= 0)
					FilterElement.Operator = ((QbeOperator) comboBoxOtherOperator.SelectedItem).Operator;
				SetTo(GetControlToValue());
				RaiseFilterElementValueChanged();
			}
		}

		/// <summary>
		/// The From/To labels and controls are only hidden here. This class has no matching step
		/// that shows them again.
		/// </summary>
		protected void HideOtherOperatorControls()
		{
			labelFrom.Visible = labelTo.Visible = controlFromValue.Visible = controlToValue.Visible = false;
        }

		protected void RaiseFilterElementValueChanged()
		{
			// With no subscribers, nothing happens.
			if (FilterElementValueChanged != null)
				FilterElementValueChanged(this);
        }

		/// <summary>
		/// This is an empty hook, called after FilterElement is assigned and after the Other combo
		/// or radio button changes the operator.
		/// </summary>
		protected virtual void RefreshView()
		{
		}
		
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			// These localized texts replace the designer placeholders such as "label1".
			radioButtonEqual.Text = Localizable.Controls.FilterElementDataTypeBaseControl_radioButtonEqual_Text;
			labelTo.Text = Localizable.Controls.FilterElementDataTypeBaseControl_labelTo_Text;
			labelFrom.Text = Localizable.Controls.FilterElementDataTypeBaseControl_labelFrom_Text;
			radioButtonOther.Text = Localizable.Controls.FilterElementDataTypeBaseControl_radioButtonOther_Text;
		}
	}
}
