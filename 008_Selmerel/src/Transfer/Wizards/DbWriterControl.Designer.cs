namespace Selmerel.Transfer.Wizards
{
	partial class DbWriterControl
	{
		private global::System.Windows.Forms.RadioButton radioButtonUpdateStrategy;
		private global::System.Windows.Forms.RadioButton radioButtonAction;
		private global::System.Windows.Forms.CheckBox checkBoxInsert;
		private global::System.Windows.Forms.CheckBox checkBoxUpdate;
		private global::System.Windows.Forms.CheckBox checkBoxDelete;
		private global::System.Windows.Forms.GroupBox groupBoxActions;
		protected global::Selmerel.WindowsControls.MultiSelectDropDown multiSelectDropDownButtonForKeys;
		private global::System.Windows.Forms.Label labelKeyField;
		private global::System.Windows.Forms.CheckBox checkBoxUpsert;

		private global::System.Windows.Forms.GroupBox groupBoxInputPorts;
		private global::System.Windows.Forms.GroupBox groupBoxMatchingKeys;
		private global::System.Windows.Forms.Label label1;
		private global::System.Windows.Forms.Label label2;
		private global::System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			Selmerel.WindowsControls.MultiSelectItems multiSelectItems1 = new Selmerel.WindowsControls.MultiSelectItems();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Selmerel.Transfer.Wizards.DbWriterControl));
			this.radioButtonUpdateStrategy = new System.Windows.Forms.RadioButton();
			this.radioButtonAction = new System.Windows.Forms.RadioButton();
			this.checkBoxInsert = new System.Windows.Forms.CheckBox();
			this.checkBoxUpdate = new System.Windows.Forms.CheckBox();
			this.checkBoxDelete = new System.Windows.Forms.CheckBox();
			this.groupBoxActions = new System.Windows.Forms.GroupBox();
			this.checkBoxUpsert = new System.Windows.Forms.CheckBox();
			this.multiSelectDropDownButtonForKeys = new Selmerel.WindowsControls.MultiSelectDropDown(this.components);
			this.labelKeyField = new System.Windows.Forms.Label();
			this.groupBoxInputPorts = new System.Windows.Forms.GroupBox();
			this.groupBoxMatchingKeys = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.groupBoxActions.SuspendLayout();
			this.groupBoxInputPorts.SuspendLayout();
			this.groupBoxMatchingKeys.SuspendLayout();
			this.SuspendLayout();
			// 
			// radioButtonUpdateStrategy
			// 
			this.radioButtonUpdateStrategy.AutoSize = true;
			this.radioButtonUpdateStrategy.BackColor = System.Drawing.SystemColors.Window;
			this.radioButtonUpdateStrategy.Location = new System.Drawing.Point(19, 22);
			this.radioButtonUpdateStrategy.Margin = new System.Windows.Forms.Padding(4);
			this.radioButtonUpdateStrategy.Name = "radioButtonUpdateStrategy";
			this.radioButtonUpdateStrategy.Size = new System.Drawing.Size(98, 21);
			this.radioButtonUpdateStrategy.TabIndex = 0;
			this.radioButtonUpdateStrategy.TabStop = true;
			this.radioButtonUpdateStrategy.Text = "Single Port";
			this.radioButtonUpdateStrategy.UseVisualStyleBackColor = false;
			// 
			// radioButtonAction
			// 
			this.radioButtonAction.AutoSize = true;
			this.radioButtonAction.BackColor = System.Drawing.SystemColors.Window;
			this.radioButtonAction.Location = new System.Drawing.Point(19, 70);
			this.radioButtonAction.Margin = new System.Windows.Forms.Padding(4);
			this.radioButtonAction.Name = "radioButtonAction";
			this.radioButtonAction.Size = new System.Drawing.Size(196, 21);
			this.radioButtonAction.TabIndex = 1;
			this.radioButtonAction.TabStop = true;
			this.radioButtonAction.Text = "Individual Ports for Actions";
			this.radioButtonAction.UseVisualStyleBackColor = false;
			// 
			// checkBoxInsert
			// 
			this.checkBoxInsert.AutoSize = true;
			this.checkBoxInsert.BackColor = System.Drawing.SystemColors.Window;
			this.checkBoxInsert.Location = new System.Drawing.Point(8, 16);
			this.checkBoxInsert.Margin = new System.Windows.Forms.Padding(4);
			this.checkBoxInsert.Name = "checkBoxInsert";
			this.checkBoxInsert.Size = new System.Drawing.Size(65, 21);
			this.checkBoxInsert.TabIndex = 2;
			this.checkBoxInsert.Text = "Insert";
			this.checkBoxInsert.UseVisualStyleBackColor = false;
			// 
			// checkBoxUpdate
			// 
			this.checkBoxUpdate.AutoSize = true;
			this.checkBoxUpdate.BackColor = System.Drawing.SystemColors.Window;
			this.checkBoxUpdate.Location = new System.Drawing.Point(8, 42);
			this.checkBoxUpdate.Margin = new System.Windows.Forms.Padding(4);
			this.checkBoxUpdate.Name = "checkBoxUpdate";
			this.checkBoxUpdate.Size = new System.Drawing.Size(76, 21);
			this.checkBoxUpdate.TabIndex = 3;
			this.checkBoxUpdate.Text = "Update";
			this.checkBoxUpdate.UseVisualStyleBackColor = false;
			// 
			// checkBoxDelete
			// 
			this.checkBoxDelete.AutoSize = true;
			this.checkBoxDelete.BackColor = System.Drawing.SystemColors.Window;
			this.checkBoxDelete.Location = new System.Drawing.Point(140, 16);
			this.checkBoxDelete.Margin = new System.Windows.Forms.Padding(4);
			this.checkBoxDelete.Name = "checkBoxDelete";
			this.checkBoxDelete.Size = new System.Drawing.Size(71, 21);
			this.checkBoxDelete.TabIndex = 4;
			this.checkBoxDelete.Text = "Delete";
			this.checkBoxDelete.UseVisualStyleBackColor = false;
			// 
			// groupBoxActions
			// 
			this.groupBoxActions.BackColor = System.Drawing.SystemColors.Window;
			this.groupBoxActions.Controls.Add(this.checkBoxUpsert);
			this.groupBoxActions.Controls.Add(this.checkBoxInsert);
			this.groupBoxActions.Controls.Add(this.checkBoxDelete);
			this.groupBoxActions.Controls.Add(this.checkBoxUpdate);
			this.groupBoxActions.Location = new System.Drawing.Point(41, 114);
			this.groupBoxActions.Margin = new System.Windows.Forms.Padding(4);
			this.groupBoxActions.Name = "groupBoxActions";
			this.groupBoxActions.Padding = new System.Windows.Forms.Padding(4);
			this.groupBoxActions.Size = new System.Drawing.Size(280, 66);
			this.groupBoxActions.TabIndex = 5;
			this.groupBoxActions.TabStop = false;
			// 
			// checkBoxUpsert
			// 
			this.checkBoxUpsert.AutoSize = true;
			this.checkBoxUpsert.BackColor = System.Drawing.SystemColors.Window;
			this.checkBoxUpsert.Location = new System.Drawing.Point(140, 42);
			this.checkBoxUpsert.Margin = new System.Windows.Forms.Padding(4);
			this.checkBoxUpsert.Name = "checkBoxUpsert";
			this.checkBoxUpsert.Size = new System.Drawing.Size(72, 21);
			this.checkBoxUpsert.TabIndex = 6;
			this.checkBoxUpsert.Text = "Upsert";
			this.checkBoxUpsert.UseVisualStyleBackColor = false;
			this.checkBoxUpsert.CheckedChanged += new System.EventHandler(this.checkBoxUpsert_CheckedChanged);
			// 
			// multiSelectDropDownButtonForKeys
			// 
			this.multiSelectDropDownButtonForKeys.BackColorInternal = System.Drawing.SystemColors.Window;
			this.multiSelectDropDownButtonForKeys.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Button3D;
			this.multiSelectDropDownButtonForKeys.Items = multiSelectItems1;
			this.multiSelectDropDownButtonForKeys.Location = new System.Drawing.Point(11, 46);
			this.multiSelectDropDownButtonForKeys.Margin = new System.Windows.Forms.Padding(4);
			this.multiSelectDropDownButtonForKeys.Name = "multiSelectDropDownButtonForKeys";
			this.multiSelectDropDownButtonForKeys.PopupItemKey = "checkedListBoxKeys";
			this.multiSelectDropDownButtonForKeys.Size = new System.Drawing.Size(267, 26);
			this.multiSelectDropDownButtonForKeys.TabIndex = 1;
			this.multiSelectDropDownButtonForKeys.Text = "Not Selected";
			this.multiSelectDropDownButtonForKeys.UseOsThemes = Infragistics.Win.DefaultableBoolean.True;
			// 
			// labelKeyField
			// 
			this.labelKeyField.BackColor = System.Drawing.SystemColors.Window;
			this.labelKeyField.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.labelKeyField.Location = new System.Drawing.Point(35, 90);
			this.labelKeyField.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.labelKeyField.Name = "labelKeyField";
			this.helpProvider.SetShowHelp(this.labelKeyField, true);
			this.labelKeyField.Size = new System.Drawing.Size(355, 21);
			this.labelKeyField.TabIndex = 6;
			this.labelKeyField.Text = " (One Mapping Port for Each Selected Action)";
			// 
			// groupBoxInputPorts
			// 
			this.groupBoxInputPorts.BackColor = System.Drawing.SystemColors.Window;
			this.groupBoxInputPorts.Controls.Add(this.groupBoxMatchingKeys);
			this.groupBoxInputPorts.Controls.Add(this.label2);
			this.groupBoxInputPorts.Controls.Add(this.labelKeyField);
			this.groupBoxInputPorts.Controls.Add(this.radioButtonUpdateStrategy);
			this.groupBoxInputPorts.Controls.Add(this.groupBoxActions);
			this.groupBoxInputPorts.Controls.Add(this.radioButtonAction);
			this.groupBoxInputPorts.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBoxInputPorts.Location = new System.Drawing.Point(0, 0);
			this.groupBoxInputPorts.Margin = new System.Windows.Forms.Padding(4);
			this.groupBoxInputPorts.Name = "groupBoxInputPorts";
			this.groupBoxInputPorts.Padding = new System.Windows.Forms.Padding(4);
			this.groupBoxInputPorts.Size = new System.Drawing.Size(705, 192);
			this.groupBoxInputPorts.TabIndex = 6;
			this.groupBoxInputPorts.TabStop = false;
			this.groupBoxInputPorts.Text = "Define Input Ports for Mapping";
			// 
			// groupBoxMatchingKeys
			// 
			this.groupBoxMatchingKeys.BackColor = System.Drawing.SystemColors.Window;
			this.groupBoxMatchingKeys.Controls.Add(this.multiSelectDropDownButtonForKeys);
			this.groupBoxMatchingKeys.Controls.Add(this.label1);
			this.groupBoxMatchingKeys.Location = new System.Drawing.Point(398, 23);
			this.groupBoxMatchingKeys.Margin = new System.Windows.Forms.Padding(4);
			this.groupBoxMatchingKeys.Name = "groupBoxMatchingKeys";
			this.groupBoxMatchingKeys.Padding = new System.Windows.Forms.Padding(4);
			this.groupBoxMatchingKeys.Size = new System.Drawing.Size(299, 91);
			this.groupBoxMatchingKeys.TabIndex = 9;
			this.groupBoxMatchingKeys.TabStop = false;
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.SystemColors.Window;
			this.label1.Location = new System.Drawing.Point(8, 20);
			this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.label1.Name = "label1";
			this.helpProvider.SetShowHelp(this.label1, true);
			this.label1.Size = new System.Drawing.Size(283, 20);
			this.label1.TabIndex = 7;
			this.label1.Text = "Select fields for matching database record";
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.SystemColors.Window;
			this.label2.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.label2.Location = new System.Drawing.Point(35, 42);
			this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.label2.Name = "label2";
			this.helpProvider.SetShowHelp(this.label2, true);
			this.label2.Size = new System.Drawing.Size(355, 21);
			this.label2.TabIndex = 8;
			this.label2.Text = " (Follow Update Strategy Directive)";
			// 
			// DbWriterControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBoxInputPorts);
			this.Margin = new System.Windows.Forms.Padding(5);
			this.Name = "DbWriterControl";
			this.Size = new System.Drawing.Size(705, 192);
			this.groupBoxActions.ResumeLayout(false);
			this.groupBoxActions.PerformLayout();
			this.groupBoxInputPorts.ResumeLayout(false);
			this.groupBoxInputPorts.PerformLayout();
			this.groupBoxMatchingKeys.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
