/*
 * Binds three settings of a data profile item to controls: the field-level statistics type to an
 * enum combo box, the output file path to a file picker, and the append-date-and-time flag to a
 * check box. RefreshView loads all three while _ModifiedByRefresh is raised. Each control's change
 * handler writes only its own setting back to the item, and only when the change did not come from
 * a refresh.
 */
using System;
using System.Windows.Forms;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// GUI editor for <see cref="DataflowItemDataProfile" />.
	/// </summary>
	/// <seealso cref="BaseDataFlowItemEditorControl" />
	public class DataProfileEditorControl : BaseDataFlowItemEditorControl
	{		
		private CheckBox checkBoxAutoAppend;
		private EnumComboBox comboBox1;
		private FileTextBoxAndButton fileTextBoxAndButton;
		private GroupBox groupBox;
		private Label label3;
		private SplitButton splitButton;
		private SplitButton splitButton1;

		/// <summary>
		/// Initializes a new instance of the <see cref="DataProfileEditorControl"/> class.
		/// </summary>
		public DataProfileEditorControl()
		{
			InitializeComponent();
			// EnumType is set before SelectedIndexChanged is subscribed, so any selection change
			// raised while the list is set up cannot reach the handler, which needs a bound item.
			comboBox1.EnumType = typeof(FieldLevelStatisticsType);
			comboBox1.SelectedIndexChanged += comboBox1_SelectedIndexChanged;
			fileTextBoxAndButton.FilePathChanged += fileTextBoxAndButton_FilePathChanged;
		}

		private DataflowItemDataProfile CurrentInstance => Action as DataflowItemDataProfile;
		
		private void fileTextBoxAndButton_FilePathChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh) return;

			CurrentInstance.FilePath = fileTextBoxAndButton.FilePath;
		}

		private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh) return;

			CurrentInstance.FieldLevelStatistics = (FieldLevelStatisticsType)comboBox1.CurrentEnumValue;
		}

		/// <summary>
		/// Unlike the other two handlers, which the constructor attaches, this one is attached
		/// inside InitializeComponent.
		/// </summary>
		private void checkBoxAutoAppend_CheckedChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh) return;

			CurrentInstance.AppendDateTimeToFileName = checkBoxAutoAppend.Checked;
		}

	    protected override void RefreshView()
	    {
	        // The base refresh runs before the guard is raised. The three assignments below then
	        // fire their change events without writing anything back to the item.
	        base.RefreshView();
	        _ModifiedByRefresh = true;
            comboBox1.CurrentEnumValue = CurrentInstance.FieldLevelStatistics;
	        fileTextBoxAndButton.FilePath = CurrentInstance.FilePath;
	        checkBoxAutoAppend.Checked = CurrentInstance.AppendDateTimeToFileName;
			_ModifiedByRefresh = false;
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			Infragistics.Win.Appearance i = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance b = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance e = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance f = new Infragistics.Win.Appearance();
			comboBox1 = new EnumComboBox();
			label3 = new Label();
			fileTextBoxAndButton = new FileTextBoxAndButton();
			splitButton = new SplitButton(components);
			splitButton1 = new SplitButton(components);
			groupBox = new GroupBox();
			checkBoxAutoAppend = new CheckBox();
			fileTextBoxAndButton.SuspendLayout();
			groupBox.SuspendLayout();
			SuspendLayout();
			comboBox1.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
			comboBox1.AutoCompleteSource = AutoCompleteSource.ListItems;
			comboBox1.BackColor = System.Drawing.SystemColors.Window;
			comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBox1.FormattingEnabled = true;
			comboBox1.Location = new System.Drawing.Point(104, 113);
			comboBox1.Name = "comboBox1";
			comboBox1.Size = new System.Drawing.Size(271, 21);
			comboBox1.TabIndex = 3;
			label3.AutoSize = true;
			label3.BackColor = System.Drawing.SystemColors.Window;
			label3.Location = new System.Drawing.Point(21, 117);
			label3.Name = "label3";
			label3.Size = new System.Drawing.Size(80, 13);
			label3.TabIndex = 4;
			label3.Text = "Field Statistics :";
			fileTextBoxAndButton.AllowSkinning = true;
			fileTextBoxAndButton.BackColor = System.Drawing.SystemColors.Window;
			fileTextBoxAndButton.Controls.Add(splitButton);
			fileTextBoxAndButton.Controls.Add(splitButton1);
			fileTextBoxAndButton.DirectoryDefaultTag = "GeneralDirectory";
			fileTextBoxAndButton.FilePathLabelText = "Profile File:";
			fileTextBoxAndButton.FileTypes = Core.FileTypes.CompressedXML;
			fileTextBoxAndButton.FileUsage = Core.FileUsage.Write;
			fileTextBoxAndButton.IsDirectory = false;
			fileTextBoxAndButton.Location = new System.Drawing.Point(20, 36);
			fileTextBoxAndButton.Name = "fileTextBoxAndButton";
			fileTextBoxAndButton.Size = new System.Drawing.Size(529, 42);
			fileTextBoxAndButton.TabIndex = 30;
			i.BackColor = System.Drawing.SystemColors.Window;
			i.BackGradientStyle = Infragistics.Win.GradientStyle.BackwardDiagonal;
			splitButton.BackColor = System.Drawing.SystemColors.Window;
			b.BorderColor = System.Drawing.Color.RoyalBlue;
			splitButton.Location = new System.Drawing.Point(491, 0);
			splitButton.Name = "splitButton";
			splitButton.Size = new System.Drawing.Size(36, 20);
			splitButton.TabIndex = 22;
			e.BackColor = System.Drawing.SystemColors.Window;
			e.BackGradientStyle = Infragistics.Win.GradientStyle.BackwardDiagonal;
			splitButton1.BackColor = System.Drawing.SystemColors.Window;
			f.BorderColor = System.Drawing.Color.RoyalBlue;
			splitButton1.Location = new System.Drawing.Point(491, 0);
			splitButton1.Name = "splitButton1";
			splitButton1.Size = new System.Drawing.Size(36, 20);
			splitButton1.TabIndex = 22;
			groupBox.BackColor = System.Drawing.SystemColors.Window;
			groupBox.Controls.Add(checkBoxAutoAppend);
			groupBox.Controls.Add(fileTextBoxAndButton);
			groupBox.Controls.Add(label3);
			groupBox.Controls.Add(comboBox1);
			groupBox.Dock = DockStyle.Fill;
			groupBox.Location = new System.Drawing.Point(0, 0);
			groupBox.Name = "groupBox";
			groupBox.Size = new System.Drawing.Size(554, 160);
			groupBox.TabIndex = 1;
			groupBox.TabStop = false;
			groupBox.Text = "Data Profile Options";
			checkBoxAutoAppend.AutoSize = true;
			checkBoxAutoAppend.BackColor = System.Drawing.SystemColors.Window;
			checkBoxAutoAppend.Location = new System.Drawing.Point(24, 82);
			checkBoxAutoAppend.Name = "checkBoxAutoAppend";
			checkBoxAutoAppend.Size = new System.Drawing.Size(289, 17);
			checkBoxAutoAppend.TabIndex = 31;
			checkBoxAutoAppend.Text = "Auto append date and time to the file name on each run";
			checkBoxAutoAppend.CheckedChanged += checkBoxAutoAppend_CheckedChanged;
			checkBoxAutoAppend.UseVisualStyleBackColor = false;
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			Controls.Add(groupBox);
			Name = "DataProfileEditorControl";
			Size = new System.Drawing.Size(554, 160);
			fileTextBoxAndButton.ResumeLayout(false);
			fileTextBoxAndButton.PerformLayout();
			groupBox.ResumeLayout(false);
			groupBox.PerformLayout();
			ResumeLayout(false);
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			label3.Text = Localization.Localizable.Controls.DataProfileEditorControl_label3_Text;
			fileTextBoxAndButton.DirectoryDefaultTag = Localization.Localizable.Controls.DataProfileEditorControl_fileTextBoxAndButton_DirectoryDefaultTag;
			fileTextBoxAndButton.FilePathLabelText = Localization.Localizable.Controls.DataProfileEditorControl_fileTextBoxAndButton_FilePathLabelText;
			groupBox.Text = Localization.Localizable.Controls.DataProfileEditorControl_groupBox_Text;
			checkBoxAutoAppend.Text = Localization.Localizable.Controls.DataProfileEditorControl_checkBoxAutoAppend_Text;
		}
	}
}
