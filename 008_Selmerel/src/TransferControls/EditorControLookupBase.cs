/*
 * Edits a lookup flow item's settings for unmatched values and multiple matches through radio
 * buttons, a text box and an enum combo box. RefreshView copies the item's settings into the
 * controls while _ModifiedByRefresh is true, and every change handler returns early on that flag,
 * so copied values are not written back. Once the flag is cleared, each handler writes the user's
 * choice straight to the item reached through LookupBase. HandleEnableDisable then forces and
 * locks the controls that the chosen options rule out, such as returning all matches or using a
 * static cache.
 */
namespace Selmerel.TransferControls
{
	using System;
	using Selmerel.Localization;
	using Selmerel.Core;
	using System.Windows.Forms;
	using Transfer;
	using WindowsControls;

	public class EditorControLookupBase : BaseDataFlowItemEditorControl
	{
		private GroupBox groupBoxLookupProperties;
		private Label label5;
		private EnumComboBox enumComboBoxMultipleMatchesFoundOption;

		public EditorControLookupBase()
		{
	      // This call is required by the Windows Form Designer.
	       InitializeComponent();

	      // Hook up events.
	      radioButtonAssignNull.CheckedChanged += radioButtonAssignNull_CheckedChanged;
	      radioButtonAssignValue.CheckedChanged += radioButtonAssignValue_CheckedChanged;
	      radioButtonNoAssignment.CheckedChanged += radioButtonNoAssignment_CheckedChanged;
	      radioButtonAssignSource.CheckedChanged += RadioButtonAssignSource_CheckedChanged;
	      radioButtonWarning.CheckedChanged += radioButtonWarning_CheckedChanged;
	      radioButtonError.CheckedChanged += radioButtonError_CheckedChanged;
	      radioButtonNoMessage.CheckedChanged += radioButtonNoMessage_CheckedChanged;
	      textBoxAssignValue.TextChanged += textBoxAssignValue_TextChanged;
	      enumComboBoxMultipleMatchesFoundOption.SelectedIndexChanged += enumComboBoxMultipleMatchesFoundOption_SelectedIndexChanged;
		}

		protected override void RefreshView()
		{
			base.RefreshView();
			// The flag stays set through the copying below and is cleared just before the detached
			// check, so only the detached branch writes back to the item.
			this._ModifiedByRefresh = true;

			// The box is reset before the null check, so an editor with no lookup item shows an
			// empty, disabled value box.
			textBoxAssignValue.Text = string.Empty;
			EnableAssignValue(false);

			if (LookupBase == null)
				return;

			groupBoxLookupProperties.Visible = true;
			// Data code lookup maps hide the multiple-match group, but the combo is still filled
			// below.
			if (LookupBase is DataflowItemDataCodeLookupMap)
				groupBoxLookupProperties.Visible = false;

			RefreshUnmappedValueAssignmentOptions();

			enumComboBoxMultipleMatchesFoundOption.EnumType =
				typeof(MultipleRecordsFoundOption);

			enumComboBoxMultipleMatchesFoundOption.CurrentEnumValue =
				LookupBase.MultipleMatchesFoundOption;

			enumComboBoxMultipleMatchesFoundOption.Enabled =
				LookupBase.SupportsMultipleMatches;

			var cachedLookup = Action as DataflowItemDataCachedLookupMap;

            // Because the flag mutes the combo handler, ReturnError has to be written to the item
            // directly here as well as shown as the first combo entry.
            if (cachedLookup != null && cachedLookup.CacheType == LookupCacheType.Static)
            {
                enumComboBoxMultipleMatchesFoundOption.SelectedIndex = 0;
                cachedLookup.MultipleMatchesFoundOption = MultipleRecordsFoundOption.ReturnError;
            }

			radioButtonError.Checked = LookupBase.UnmappedValueErrorWarning == UnmappedValueErrorWarning.Error;
			radioButtonWarning.Checked = LookupBase.UnmappedValueErrorWarning == UnmappedValueErrorWarning.Warning;
			radioButtonNoMessage.Checked = LookupBase.UnmappedValueErrorWarning == UnmappedValueErrorWarning.None;

					// This runs while the flag is still set, so the radios it checks change only
					// what is shown, not the item.
					HandleEnableDisable();

			this._ModifiedByRefresh = false;

            // The flag is already cleared here, so checking Assign Null and No Message fires their
            // handlers, which store SetToNull and an UnmappedValueErrorWarning of None on the
            // item.
            if (LookupBase.IsDetached)
            {
                radioButtonAssignNull.Checked = true;
                radioButtonNoMessage.Checked = true;
                groupBoxUnmappedValues.Enabled = false;
            }
		}

		private void RefreshUnmappedValueAssignmentOptions()
		{
			switch (LookupBase.UnmappedValueOption)
			{
				case UnmappedValueOption.SetToDefault:
					radioButtonAssignValue.Checked = true;
					// Only SetToDefault fills and enables the text box, because RefreshView has
					// already cleared and disabled it for the other options.
					textBoxAssignValue.Text = LookupBase.UnmappedValueDefault;
					EnableAssignValue(true);
					break;
				case UnmappedValueOption.SetToNull:
					radioButtonAssignNull.Checked = true;
					break;
				case UnmappedValueOption.SetToOriginal:
					radioButtonAssignSource.Checked = true;
					break;
				case UnmappedValueOption.None:
					radioButtonNoAssignment.Checked = true;
					break;
			}

			// For a detached lookup these two radios are disabled, leaving source value or null as
			// the choices.
			radioButtonAssignValue.Enabled = radioButtonNoAssignment.Enabled = !LookupBase.IsDetached;
		}

		/// <summary>
		/// This is null when Action does not implement ILookupBase, and RefreshView returns early
		/// in that case.
		/// </summary>
		private ILookupBase LookupBase
		{
			get { return this.Action as ILookupBase; }
		}

		/// <summary>
		/// Unchecking this radio clears the text box, and with the flag clear that fires the
		/// TextChanged handler, which stores an empty default on the item.
		/// </summary>
		protected void radioButtonAssignValue_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_ModifiedByRefresh) return;

			if (radioButtonAssignValue.Checked)
			{
				LookupBase.UnmappedValueOption = UnmappedValueOption.SetToDefault;
				EnableAssignValue(true);
			}
			else
			{
				textBoxAssignValue.Text = "";
				EnableAssignValue(false);
			}
		}

		protected void radioButtonAssignNull_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_ModifiedByRefresh) return;
			if (radioButtonAssignNull.Checked)
			{
				LookupBase.UnmappedValueOption = UnmappedValueOption.SetToNull;
			}
		}

		protected void textBoxAssignValue_TextChanged(object sender, System.EventArgs e)
		{
			if (_ModifiedByRefresh) return;
			// The stored default is trimmed while the box keeps the typed text, so "  A " is
			// stored as "A".
			LookupBase.UnmappedValueDefault = textBoxAssignValue.Text.Trim();
		}

		private void radioButtonNoAssignment_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_ModifiedByRefresh) return;
			if (radioButtonNoAssignment.Checked)
			{
				LookupBase.UnmappedValueOption = UnmappedValueOption.None;
			}
		}

		private void RadioButtonAssignSource_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_ModifiedByRefresh) return;
			if (radioButtonAssignSource.Checked)
			{
				LookupBase.UnmappedValueOption = UnmappedValueOption.SetToOriginal;
			}
		}

		/// <summary>
		/// Moving from one message radio to another raises CheckedChanged on both, so
		/// HandleErrorWarningChoice runs twice and stores the same value each time.
		/// </summary>
		private void radioButtonWarning_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_ModifiedByRefresh) return;
			HandleErrorWarningChoice();
		}

		private void radioButtonError_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_ModifiedByRefresh) return;
			HandleErrorWarningChoice();
		}

		private void radioButtonNoMessage_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_ModifiedByRefresh) return;
			HandleErrorWarningChoice();
		}

		private void radioButtonDoNothing_CheckedChanged(object sender, System.EventArgs e)
		{
		  if (_ModifiedByRefresh) return;
		  HandleErrorWarningChoice();
		}
		/// <summary>
		/// The three radios share one group box, so at most one is checked and at most one
		/// assignment takes effect; if none is checked, the item keeps its current setting.
		/// </summary>
		private void HandleErrorWarningChoice()
		{
			if (radioButtonNoMessage.Checked) 
			{
				LookupBase.UnmappedValueErrorWarning = UnmappedValueErrorWarning.None;
			}
			if (radioButtonError.Checked) 
			{
				LookupBase.UnmappedValueErrorWarning = UnmappedValueErrorWarning.Error;
			}
			if (radioButtonWarning.Checked) 
			{
				LookupBase.UnmappedValueErrorWarning = UnmappedValueErrorWarning.Warning;
			}
		}

		private void enumComboBoxMultipleMatchesFoundOption_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (_ModifiedByRefresh) return;
			// After storing the selection, the locking rules are applied again. Unlike during a
			// refresh, the radios they force can now write None to both unmatched-value settings.
			LookupBase.MultipleMatchesFoundOption = (MultipleRecordsFoundOption)enumComboBoxMultipleMatchesFoundOption.CurrentEnumValue;
  	  	HandleEnableDisable();
		}

		private void HandleEnableDisable()
		{
      // When all matches are returned, No Message and No Assignment are forced and both
      // unmatched-value groups are locked.
      if (LookupBase.MultipleMatchesFoundOption == MultipleRecordsFoundOption.ReturnAll)
      {
        radioButtonNoMessage.Checked = radioButtonNoAssignment.Checked = true;
        groupBoxAssign.Enabled = groupBoxUnmappedValues.Enabled = false;
      }
      else
      {
        groupBoxAssign.Enabled = groupBoxUnmappedValues.Enabled = true;
      }

      // This is enabled again on every call, so a lookup that no longer uses a static cache gets
      // the combo back.
      groupBoxLookupProperties.Enabled = true;

      var cachedLookup = LookupBase as DataflowItemDataCachedLookupMap;

      // A static cache overrides the branch above: all three groups are disabled and the same two
      // radios are forced, whatever option is selected.
      if (cachedLookup != null && cachedLookup.CacheType == LookupCacheType.Static)
      {
        groupBoxAssign.Enabled = groupBoxLookupProperties.Enabled = 
        groupBoxUnmappedValues.Enabled =  false;

        radioButtonNoAssignment.Checked =  
        radioButtonNoMessage.Checked = true;
      }
     }
		
		protected void EnableAssignValue(bool on)
		{
			textBoxAssignValue.Enabled = on;
		}

		/// <summary>
		/// The designer's literal captions are replaced with localized ones after the base class
		/// has localized its own.
		/// </summary>
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			groupBoxLookupProperties.Text = Localizable.Controls.EditorControLookupBase_groupBoxLookupProperties_Text; 
			label5.Text = Localizable.Controls.EditorControLookupBase_label5_Text; 
			groupBoxAssign.Text = Localizable.Controls.EditorControLookupBase_groupBoxAssign_Text; 
			radioButtonNoAssignment.Text = Localizable.Controls.EditorControLookupBase_radioButtonNoAssignment_Text; 
			radioButtonAssignValue.Text = Localizable.Controls.EditorControLookupBase_radioButtonAssignValue_Text; 
			radioButtonAssignNull.Text = Localizable.Controls.EditorControLookupBase_radioButtonAssignNull_Text; 
			groupBoxUnmappedValues.Text = Localizable.Controls.EditorControLookupBase_groupBoxUnmappedValues_Text; 
			radioButtonNoMessage.Text = Localizable.Controls.EditorControLookupBase_radioButtonNoMessage_Text; 
			radioButtonError.Text = Localizable.Controls.EditorControLookupBase_radioButtonError_Text; 
			radioButtonWarning.Text = Localizable.Controls.EditorControLookupBase_radioButtonWarning_Text; 
		}

		/// <summary>
		/// The designer's component container is disposed only on an explicit Dispose, and then the
		/// base class runs.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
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
            this.groupBoxLookupProperties = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.enumComboBoxMultipleMatchesFoundOption = new Selmerel.WindowsControls.EnumComboBox();
            this.groupBoxAssign = new System.Windows.Forms.GroupBox();
            this.radioButtonAssignSource = new System.Windows.Forms.RadioButton();
            this.radioButtonNoAssignment = new System.Windows.Forms.RadioButton();
            this.textBoxAssignValue = new System.Windows.Forms.TextBox();
            this.radioButtonAssignValue = new System.Windows.Forms.RadioButton();
            this.radioButtonAssignNull = new System.Windows.Forms.RadioButton();
            this.groupBoxUnmappedValues = new System.Windows.Forms.GroupBox();
            this.radioButtonNoMessage = new System.Windows.Forms.RadioButton();
            this.radioButtonError = new System.Windows.Forms.RadioButton();
            this.radioButtonWarning = new System.Windows.Forms.RadioButton();
            this.groupBoxLookupProperties.SuspendLayout();
            this.groupBoxAssign.SuspendLayout();
            this.groupBoxUnmappedValues.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxLookupProperties
            // 
            this.groupBoxLookupProperties.BackColor = System.Drawing.SystemColors.Window;
            this.groupBoxLookupProperties.Controls.Add(this.label5);
            this.groupBoxLookupProperties.Controls.Add(this.enumComboBoxMultipleMatchesFoundOption);
            this.groupBoxLookupProperties.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBoxLookupProperties.Location = new System.Drawing.Point(0, 0);
            this.groupBoxLookupProperties.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.groupBoxLookupProperties.Name = "groupBoxLookupProperties";
            this.groupBoxLookupProperties.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.groupBoxLookupProperties.Size = new System.Drawing.Size(662, 51);
            this.groupBoxLookupProperties.TabIndex = 6;
            this.groupBoxLookupProperties.TabStop = false;
            this.groupBoxLookupProperties.Text = "If Multiple Values Are Found";
            // 
            // label5
            // 
            this.label5.BackColor = System.Drawing.SystemColors.Window;
            this.label5.Location = new System.Drawing.Point(9, 21);
            this.label5.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(197, 17);
            this.label5.TabIndex = 0;
            this.label5.Text = "Multiple Matches Found Option:";
            // 
            // enumComboBoxMultipleMatchesFoundOption
            // 
            this.enumComboBoxMultipleMatchesFoundOption.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.enumComboBoxMultipleMatchesFoundOption.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.enumComboBoxMultipleMatchesFoundOption.BackColor = System.Drawing.SystemColors.Window;
            this.enumComboBoxMultipleMatchesFoundOption.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.enumComboBoxMultipleMatchesFoundOption.FormattingEnabled = true;
            this.enumComboBoxMultipleMatchesFoundOption.Location = new System.Drawing.Point(210, 18);
            this.enumComboBoxMultipleMatchesFoundOption.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.enumComboBoxMultipleMatchesFoundOption.Name = "enumComboBoxMultipleMatchesFoundOption";
            this.enumComboBoxMultipleMatchesFoundOption.Size = new System.Drawing.Size(245, 21);
            this.enumComboBoxMultipleMatchesFoundOption.TabIndex = 1;
            // 
            // groupBoxAssign
            // 
            this.groupBoxAssign.BackColor = System.Drawing.SystemColors.Window;
            this.groupBoxAssign.Controls.Add(this.radioButtonAssignSource);
            this.groupBoxAssign.Controls.Add(this.radioButtonNoAssignment);
            this.groupBoxAssign.Controls.Add(this.textBoxAssignValue);
            this.groupBoxAssign.Controls.Add(this.radioButtonAssignValue);
            this.groupBoxAssign.Controls.Add(this.radioButtonAssignNull);
            this.groupBoxAssign.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBoxAssign.Location = new System.Drawing.Point(0, 144);
            this.groupBoxAssign.Name = "groupBoxAssign";
            this.groupBoxAssign.Size = new System.Drawing.Size(662, 115);
            this.groupBoxAssign.TabIndex = 14;
            this.groupBoxAssign.TabStop = false;
            this.groupBoxAssign.Text = "If Value Is Not Found in the Lookup List, Assign Value";
            // 
            // radioButtonAssignSource
            // 
            this.radioButtonAssignSource.AutoSize = true;
            this.radioButtonAssignSource.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonAssignSource.Location = new System.Drawing.Point(9, 19);
            this.radioButtonAssignSource.Name = "radioButtonAssignSource";
            this.radioButtonAssignSource.Size = new System.Drawing.Size(123, 17);
            this.radioButtonAssignSource.TabIndex = 9;
            this.radioButtonAssignSource.TabStop = true;
            this.radioButtonAssignSource.Text = "Assign Source Value";
            this.radioButtonAssignSource.UseVisualStyleBackColor = false;
            // 
            // radioButtonNoAssignment
            // 
            this.radioButtonNoAssignment.AutoSize = true;
            this.radioButtonNoAssignment.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonNoAssignment.Location = new System.Drawing.Point(9, 90);
            this.radioButtonNoAssignment.Name = "radioButtonNoAssignment";
            this.radioButtonNoAssignment.Size = new System.Drawing.Size(96, 17);
            this.radioButtonNoAssignment.TabIndex = 5;
            this.radioButtonNoAssignment.TabStop = true;
            this.radioButtonNoAssignment.Text = "No Assignment";
            this.radioButtonNoAssignment.UseVisualStyleBackColor = false;
            this.radioButtonNoAssignment.Visible = false;
            // 
            // textBoxAssignValue
            // 
            this.textBoxAssignValue.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxAssignValue.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxAssignValue.Location = new System.Drawing.Point(90, 64);
            this.textBoxAssignValue.Name = "textBoxAssignValue";
            this.textBoxAssignValue.Size = new System.Drawing.Size(245, 20);
            this.textBoxAssignValue.TabIndex = 8;
            // 
            // radioButtonAssignValue
            // 
            this.radioButtonAssignValue.AutoSize = true;
            this.radioButtonAssignValue.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonAssignValue.Location = new System.Drawing.Point(9, 65);
            this.radioButtonAssignValue.Name = "radioButtonAssignValue";
            this.radioButtonAssignValue.Size = new System.Drawing.Size(75, 17);
            this.radioButtonAssignValue.TabIndex = 7;
            this.radioButtonAssignValue.TabStop = true;
            this.radioButtonAssignValue.Text = "This Value";
            this.radioButtonAssignValue.UseVisualStyleBackColor = false;
            // 
            // radioButtonAssignNull
            // 
            this.radioButtonAssignNull.AutoSize = true;
            this.radioButtonAssignNull.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonAssignNull.Location = new System.Drawing.Point(9, 42);
            this.radioButtonAssignNull.Name = "radioButtonAssignNull";
            this.radioButtonAssignNull.Size = new System.Drawing.Size(77, 17);
            this.radioButtonAssignNull.TabIndex = 6;
            this.radioButtonAssignNull.TabStop = true;
            this.radioButtonAssignNull.Text = "Assign Null";
            this.radioButtonAssignNull.UseVisualStyleBackColor = false;
            // 
            // groupBoxUnmappedValues
            // 
            this.groupBoxUnmappedValues.BackColor = System.Drawing.SystemColors.Window;
            this.groupBoxUnmappedValues.Controls.Add(this.radioButtonNoMessage);
            this.groupBoxUnmappedValues.Controls.Add(this.radioButtonError);
            this.groupBoxUnmappedValues.Controls.Add(this.radioButtonWarning);
            this.groupBoxUnmappedValues.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBoxUnmappedValues.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.groupBoxUnmappedValues.Location = new System.Drawing.Point(0, 51);
            this.groupBoxUnmappedValues.Name = "groupBoxUnmappedValues";
            this.groupBoxUnmappedValues.Size = new System.Drawing.Size(662, 93);
            this.groupBoxUnmappedValues.TabIndex = 13;
            this.groupBoxUnmappedValues.TabStop = false;
            this.groupBoxUnmappedValues.Text = "If Value Is Not Found in the Lookup List:";
            // 
            // radioButtonNoMessage
            // 
            this.radioButtonNoMessage.AutoSize = true;
            this.radioButtonNoMessage.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonNoMessage.Location = new System.Drawing.Point(9, 19);
            this.radioButtonNoMessage.Name = "radioButtonNoMessage";
            this.radioButtonNoMessage.Size = new System.Drawing.Size(85, 17);
            this.radioButtonNoMessage.TabIndex = 2;
            this.radioButtonNoMessage.TabStop = true;
            this.radioButtonNoMessage.Text = "No Message";
            this.radioButtonNoMessage.UseVisualStyleBackColor = false;
            // 
            // radioButtonError
            // 
            this.radioButtonError.AutoSize = true;
            this.radioButtonError.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonError.Location = new System.Drawing.Point(9, 42);
            this.radioButtonError.Name = "radioButtonError";
            this.radioButtonError.Size = new System.Drawing.Size(69, 17);
            this.radioButtonError.TabIndex = 3;
            this.radioButtonError.TabStop = true;
            this.radioButtonError.Text = "Add Error";
            this.radioButtonError.UseVisualStyleBackColor = false;
            // 
            // radioButtonWarning
            // 
            this.radioButtonWarning.AutoSize = true;
            this.radioButtonWarning.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonWarning.Location = new System.Drawing.Point(9, 65);
            this.radioButtonWarning.Name = "radioButtonWarning";
            this.radioButtonWarning.Size = new System.Drawing.Size(87, 17);
            this.radioButtonWarning.TabIndex = 4;
            this.radioButtonWarning.TabStop = true;
            this.radioButtonWarning.Text = "Add Warning";
            this.radioButtonWarning.UseVisualStyleBackColor = false;
            // 
            // EditorControLookupBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxAssign);
            this.Controls.Add(this.groupBoxUnmappedValues);
            this.Controls.Add(this.groupBoxLookupProperties);
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "EditorControLookupBase";
            this.Size = new System.Drawing.Size(662, 431);
            this.groupBoxLookupProperties.ResumeLayout(false);
            this.groupBoxAssign.ResumeLayout(false);
            this.groupBoxAssign.PerformLayout();
            this.groupBoxUnmappedValues.ResumeLayout(false);
            this.groupBoxUnmappedValues.PerformLayout();
            this.ResumeLayout(false);

		}

#endregion
		
		/// <summary>
		/// These fields are protected so derived editors can reach the assignment and message
		/// controls that InitializeComponent creates.
		/// </summary>
		protected GroupBox groupBoxAssign;
		protected RadioButton radioButtonNoAssignment;
		protected TextBox textBoxAssignValue;
		protected RadioButton radioButtonAssignValue;
		protected RadioButton radioButtonAssignNull;
		protected GroupBox groupBoxUnmappedValues;
		protected RadioButton radioButtonNoMessage;
		protected RadioButton radioButtonError;
		protected RadioButton radioButtonWarning;
		protected RadioButton radioButtonAssignSource;
		
	} //End.

} //Namespace.
