/*
 * Shows a filter element's value as one of three radio buttons: true, false or not set. Assigning
 * FilterElement selects the matching button through RefreshView, and a user click writes true,
 * false or null into the element's RangeFrom, raises FilterElementValueChanged and redraws. The
 * _IsChangedProgrammatically flag is shared by the refresh and the click handlers, so that
 * selecting a button from code is not taken for a user choice.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Selmerel.Core;

using Selmerel.Query;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
	internal class BoolFilterElementControl : BaseUserControl , IFilterElementControl
	{
		#region Properties

		/// <summary>
		/// Backing field for FilterElement; RefreshView and every click handler read it without a
		/// null check, so it needs a non-null element before any of them runs.
		/// </summary>
		private FilterElement _FilterElement;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public FilterElement FilterElement
		{
            get { return _FilterElement; }
			set 
			{
			    _FilterElement = value;
				// The view is redrawn on every assignment, even if the same element is assigned
				// again.
				RefreshView();
			}
		}

		#endregion Properties

		/// <summary>
		/// True only while code is setting the buttons, so the CheckedChanged handlers return early
		/// instead of writing back into the element.
		/// </summary>
		private bool _IsChangedProgrammatically;

		#region Constructors

		public BoolFilterElementControl()
		{
			InitializeComponent();
			Init();
		}

		private void Init()
		{
			_IsChangedProgrammatically = true;
			
			_IsChangedProgrammatically = false;
		}
		#endregion Constructors

		#region Events

		public event FilterElementValueChanged FilterElementValueChanged;

		protected void RefreshView()
		{
			// Any non-null value that is not a bool matches no branch below, so the buttons keep
			// their previous selection.
			var val = FilterElement.GetValue();
			_IsChangedProgrammatically = true;
			if (val == null)
			{
				radioButtonNotSet.Checked = true;
			}
			else if (val is bool)
			{
                if ((bool)val)
                {
                    radioButtonTrue.Checked = true;
                }
                else
                {
                    radioButtonFalse.Checked = true;
				}
			}
			_IsChangedProgrammatically = false;
		}

		protected void RaiseFilterElementValueChanged()
		{
			if (FilterElementValueChanged != null)
				FilterElementValueChanged(this);
			// The view is redrawn after the listeners run, so any change they make to the element
			// is shown too.
			RefreshView();
		}

        private void radioButtonTrue_CheckedChanged(object sender, EventArgs e)
        {
            if (_IsChangedProgrammatically)
                return;
				
            // CheckedChanged also fires on the button being unchecked, so only the newly checked
            // button writes a value; one click therefore raises the event once.
            if (radioButtonTrue.Checked)
            {
                FilterElement.RangeFrom = true;
				RaiseFilterElementValueChanged();
			}
		}
		
		private void radioButtonNotSet_CheckedChanged(object sender, EventArgs e)
		{
            if (_IsChangedProgrammatically)
                return;
				
            if (radioButtonNotSet.Checked)
            {
                // Null in RangeFrom means no filter, and RefreshView maps a null value back to
                // this button.
                FilterElement.RangeFrom = null;
				RaiseFilterElementValueChanged();
			}			
		}

		private void radioButtonFalse_CheckedChanged(object sender, EventArgs e)
		{
            if (_IsChangedProgrammatically)
                return;
				
            if (radioButtonFalse.Checked)
            {
                FilterElement.RangeFrom = false;
				RaiseFilterElementValueChanged();
			}			
		}		

		#endregion Events

		#region Localize strings when possible

		protected override void LocalizeStrings()
		{
			// The base class localizes its own strings first, then these replace the designer's
			// fixed captions.
			base.LocalizeStrings();

            radioButtonTrue.Text = Localizable.Controls.BoolFilterElementControl_radioButtonTrue_Text;
            radioButtonFalse.Text = Localizable.Controls.BoolFilterElementControl_radioButtonFalse_Text;
            radioButtonNotSet.Text = Localizable.Controls.BoolFilterElementControl_radioButtonNotSet_Text;
		}

		#endregion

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
            this.radioButtonTrue = new System.Windows.Forms.RadioButton();
            this.radioButtonFalse = new System.Windows.Forms.RadioButton();
            this.radioButtonNotSet = new System.Windows.Forms.RadioButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // radioButtonTrue
            // 
            this.radioButtonTrue.AutoSize = true;
            this.radioButtonTrue.Location = new System.Drawing.Point(14, 7);
            this.radioButtonTrue.Name = "radioButtonTrue";
            this.radioButtonTrue.Size = new System.Drawing.Size(47, 17);
            this.radioButtonTrue.TabIndex = 0;
            this.radioButtonTrue.TabStop = true;
            this.radioButtonTrue.Text = "True";
            this.radioButtonTrue.UseVisualStyleBackColor = true;
            this.radioButtonTrue.CheckedChanged += new System.EventHandler(this.radioButtonTrue_CheckedChanged);
            // 
            // radioButtonFalse
            // 
            this.radioButtonFalse.AutoSize = true;
            this.radioButtonFalse.Location = new System.Drawing.Point(14, 30);
            this.radioButtonFalse.Name = "radioButtonFalse";
            this.radioButtonFalse.Size = new System.Drawing.Size(50, 17);
            this.radioButtonFalse.TabIndex = 1;
            this.radioButtonFalse.TabStop = true;
            this.radioButtonFalse.Text = "False";
            this.radioButtonFalse.UseVisualStyleBackColor = true;
            this.radioButtonFalse.CheckedChanged += new System.EventHandler(this.radioButtonFalse_CheckedChanged);
            // 
            // radioButtonNotSet
            // 
            this.radioButtonNotSet.AutoSize = true;
            this.radioButtonNotSet.Location = new System.Drawing.Point(14, 53);
            this.radioButtonNotSet.Name = "radioButtonNotSet";
            this.radioButtonNotSet.Size = new System.Drawing.Size(61, 17);
            this.radioButtonNotSet.TabIndex = 2;
            this.radioButtonNotSet.TabStop = true;
            this.radioButtonNotSet.Text = "Not Set";
            this.radioButtonNotSet.UseVisualStyleBackColor = true;
            this.radioButtonNotSet.CheckedChanged += new System.EventHandler(this.radioButtonNotSet_CheckedChanged);
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(230, 132);
            this.panel1.TabIndex = 3;
            // 
            // BoolFilterElementControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.panel1.Controls.Add(this.radioButtonNotSet);
            this.panel1.Controls.Add(this.radioButtonFalse);
            this.panel1.Controls.Add(this.radioButtonTrue);
            this.Controls.Add(this.panel1);
            this.Name = "BoolFilterElementControl";
            this.Size = new System.Drawing.Size(230, 132);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.RadioButton radioButtonTrue;
        private System.Windows.Forms.RadioButton radioButtonFalse;
        private System.Windows.Forms.RadioButton radioButtonNotSet;
        private System.Windows.Forms.Panel panel1;
        /// <summary>
        /// Container for designer components; Dispose releases it only when disposing from code and
        /// when it was created.
        /// </summary>
        private IContainer components;

        #endregion Component Designer generated code
	}
}
