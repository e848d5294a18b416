/*
 * Provides a WinForms editor for a REST dataflow item's layout, with option combos, a schema file
 * picker, a sample text box and a tree of the built layout's metadata. The constructor wires
 * control events to virtual hooks that are empty here, so subclasses supply layout building,
 * option handling and enable rules. RefreshView copies the item's encoding and skip-root settings
 * into the controls and rebuilds the tree, keeping _ModifiedByRefresh raised meanwhile so the
 * omit-root handler does not write back. The Build Layout button runs BuildLayout and then
 * RefreshView, and shows any TransferException in an error box.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Wizards;
using Selmerel.RulesEngine;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	public class RestLayoutEditor : BaseDataFlowItemEditorControl
	{
		protected System.Windows.Forms.Button button1;
		private ComboBoxEncoding comboBoxEncoding1;
		protected EnumComboBox enumComboBoxOptions;
		protected EnumComboBox enumComboBoxRestFormatType;
		protected System.Windows.Forms.GroupBox groupBoxLayout;
		protected System.Windows.Forms.GroupBox groupBoxOptions;
		protected System.Windows.Forms.GroupBox groupBoxSampleText;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label labelEncoding;
		protected System.Windows.Forms.Panel panelBottom;
		private System.Windows.Forms.Panel panelEncoding;
		protected System.Windows.Forms.Panel panelRequestFormat;
		protected System.Windows.Forms.Panel panelSampleText;
		protected System.Windows.Forms.Splitter splitter1;
		protected System.Windows.Forms.TextBox textBoxSampleXml;
		protected ObjectTree treeView;
		private System.Windows.Forms.CheckBox checkBoxOmitRoot;
		protected XmlSchemaLocation xmlSchemaOptions;

		public RestLayoutEditor()
		{
			InitializeComponent();

			button1.Click += new EventHandler(button1_Click);

			textBoxSampleXml.TextChanged += new EventHandler(textBoxSampleXml_TextChanged);

			xmlSchemaOptions.FilePathChanged += new EventHandler<EventArgs>(xmlSchemaOptions_FilePathChanged);

			enumComboBoxRestFormatType.SelectedIndexChanged += new EventHandler(enumComboBoxRestFormatType_SelectedIndexChanged);

			enumComboBoxOptions.SelectedIndexChanged += new System.EventHandler(enumComboBoxOptions_SelectedIndexChanged);

			comboBoxEncoding1.SelectedIndexChanged += new EventHandler(comboBoxEncoding1_SelectedIndexChanged);

			checkBoxOmitRoot.CheckedChanged += new EventHandler(CheckBoxOmitRoot_CheckedChanged);
		}

		/// <summary>
		/// Supplies the layout whose Meta fills the tree; it is null here, so RefreshView leaves
		/// the tree untouched until a subclass overrides it.
		/// </summary>
		protected virtual Transfer.BaseLayout BaseLayout => null;

		/// <summary>
		/// This is null when Action is not a DataflowItemDataRestBase, and RefreshView and the
		/// encoding and omit-root handlers use it directly, so Action must be of that type whenever
		/// they run.
		/// </summary>
		protected DataflowItemDataRestBase CurrentInstance => Action as DataflowItemDataRestBase;

		protected virtual void HandleLayoutBuildingOptionChanged()
		{

		}

		protected virtual void BuildLayout()
		{

		}

		protected virtual void SetLayoutBuildingOptions()
		{

		}

		protected virtual void xmlSchemaOptions_FilePathChanged(object sender, EventArgs e)
		{

		}

		protected virtual void textBoxSampleXml_TextChanged(object sender, EventArgs e)
		{

		}

		protected virtual void enumComboBoxRestFormatType_SelectedIndexChanged(object sender, EventArgs e)
		{

		}

		protected virtual void RefreshSpecific()
		{

		}

		private void enumComboBoxOptions_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The subclass reacts to the new option first, and only then are enabled states
			// reapplied, since they may depend on that reaction.
			HandleLayoutBuildingOptionChanged();
			HandleEnablingDisabling();
		}

		protected virtual void HandleEnablingDisabling()
		{

		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			try
			{
				// BuildLayout must come first so the refreshed tree shows the new layout; only
				// TransferException is caught, and other exceptions propagate to the caller.
				BuildLayout();
				RefreshView();
			}
			catch (TransferException ex)
			{
				InfoBox.ShowError(this, ex);
			}
		}

		private void comboBoxEncoding1_SelectedIndexChanged(object sender, EventArgs e)
		{
			CurrentInstance.EncodingName = comboBoxEncoding1.SelectedEncodingName;
		}

		private void CheckBoxOmitRoot_CheckedChanged(object sender, EventArgs e)
		{
			// Returns early while RefreshView is loading SkipRoot into the box, so that
			// programmatic change is not written back as a user edit.
			if (_ModifiedByRefresh)
				return;

			CurrentInstance.SkipRoot = checkBoxOmitRoot.Checked;
		}

		protected override void RefreshView()
		{
			// The flag stays raised until the last step, so handlers fired by the assignments
			// below can tell they came from a refresh.
			_ModifiedByRefresh = true;
			if (BaseLayout != null && BaseLayout.Meta != null)
			{
				// Each refresh builds a new interpreter that declares the metadata under its own
				// name, and the tree then reads that interpreter's context, replacing any earlier
				// one.
				var interpreter = new NetInterpreter(false);
				interpreter.Declare(BaseLayout.Meta.Name, BaseLayout.Meta, true);

				treeView.NetContext = interpreter.Context;
				if (treeView.TopNode != null)
					treeView.TopNode.Expand();
			}

			SetLayoutBuildingOptions();
            
			enumComboBoxRestFormatType.EnumType = typeof(RestFormatType);

			comboBoxEncoding1.SelectedEncodingName = CurrentInstance.EncodingName;
			checkBoxOmitRoot.Checked = CurrentInstance.SkipRoot;
			// Runs after the shared controls are set and before HandleEnablingDisabling, so
			// subclasses fill their own controls and the enable rules see final values.
			RefreshSpecific();

			HandleEnablingDisabling();
			_ModifiedByRefresh = false;
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.groupBoxOptions = new System.Windows.Forms.GroupBox();
			this.checkBoxOmitRoot = new System.Windows.Forms.CheckBox();
			this.panelEncoding = new System.Windows.Forms.Panel();
			this.labelEncoding = new System.Windows.Forms.Label();
			this.comboBoxEncoding1 = new ComboBoxEncoding();
			this.panelRequestFormat = new System.Windows.Forms.Panel();
			this.label5 = new System.Windows.Forms.Label();
			this.enumComboBoxRestFormatType = new EnumComboBox();
			this.button1 = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.enumComboBoxOptions = new EnumComboBox();
			this.xmlSchemaOptions = new XmlSchemaLocation();
			this.panelBottom = new System.Windows.Forms.Panel();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.groupBoxLayout = new System.Windows.Forms.GroupBox();
			this.treeView = new ObjectTree();
			this.panelSampleText = new System.Windows.Forms.Panel();
			this.groupBoxSampleText = new System.Windows.Forms.GroupBox();
			this.textBoxSampleXml = new System.Windows.Forms.TextBox();
			this.groupBoxOptions.SuspendLayout();
			this.panelEncoding.SuspendLayout();
			this.panelRequestFormat.SuspendLayout();
			this.panelBottom.SuspendLayout();
			this.groupBoxLayout.SuspendLayout();
			this.panelSampleText.SuspendLayout();
			this.groupBoxSampleText.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxOptions
			// 
			this.groupBoxOptions.BackColor = System.Drawing.SystemColors.Window;
			this.groupBoxOptions.Controls.Add(this.checkBoxOmitRoot);
			this.groupBoxOptions.Controls.Add(this.panelEncoding);
			this.groupBoxOptions.Controls.Add(this.panelRequestFormat);
			this.groupBoxOptions.Controls.Add(this.button1);
			this.groupBoxOptions.Controls.Add(this.label1);
			this.groupBoxOptions.Controls.Add(this.enumComboBoxOptions);
			this.groupBoxOptions.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupBoxOptions.Location = new System.Drawing.Point(0, 0);
			this.groupBoxOptions.Name = "groupBoxOptions";
			this.groupBoxOptions.Size = new System.Drawing.Size(691, 83);
			this.groupBoxOptions.TabIndex = 10;
			this.groupBoxOptions.TabStop = false;
			this.groupBoxOptions.Text = "Layout Building Options";
			// 
			// checkBoxOmitRoot
			// 
			this.checkBoxOmitRoot.AutoEllipsis = true;
			this.checkBoxOmitRoot.AutoSize = true;
			this.checkBoxOmitRoot.BackColor = System.Drawing.SystemColors.Window;
			this.checkBoxOmitRoot.Location = new System.Drawing.Point(393, 60);
			this.checkBoxOmitRoot.Name = "checkBoxOmitRoot";
			this.checkBoxOmitRoot.Size = new System.Drawing.Size(113, 17);
			this.checkBoxOmitRoot.TabIndex = 22;
			this.checkBoxOmitRoot.Text = "Omit Root If JSON";
			this.checkBoxOmitRoot.UseVisualStyleBackColor = false;
			// 
			// panelEncoding
			// 
			this.panelEncoding.BackColor = System.Drawing.SystemColors.Window;
			this.panelEncoding.Controls.Add(this.labelEncoding);
			this.panelEncoding.Controls.Add(this.comboBoxEncoding1);
			this.panelEncoding.Location = new System.Drawing.Point(286, 18);
			this.panelEncoding.Name = "panelEncoding";
			this.panelEncoding.Size = new System.Drawing.Size(250, 32);
			this.panelEncoding.TabIndex = 21;
			// 
			// labelEncoding
			// 
			this.labelEncoding.AutoEllipsis = true;
			this.labelEncoding.BackColor = System.Drawing.SystemColors.Window;
			this.labelEncoding.Location = new System.Drawing.Point(2, 9);
			this.labelEncoding.Name = "labelEncoding";
			this.labelEncoding.Size = new System.Drawing.Size(99, 17);
			this.labelEncoding.TabIndex = 20;
			this.labelEncoding.Text = "Encoding:";
			// 
			// comboBoxEncoding1
			// 
			this.comboBoxEncoding1.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
			this.comboBoxEncoding1.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.comboBoxEncoding1.BackColor = System.Drawing.SystemColors.Window;
			this.comboBoxEncoding1.DisplayMember = "DisplayName";
			this.comboBoxEncoding1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxEncoding1.FormattingEnabled = true;
			this.comboBoxEncoding1.Location = new System.Drawing.Point(107, 6);
			this.comboBoxEncoding1.Name = "comboBoxEncoding1";
			this.comboBoxEncoding1.Size = new System.Drawing.Size(140, 21);
			this.comboBoxEncoding1.Sorted = true;
			this.comboBoxEncoding1.TabIndex = 19;
			// 
			// panelRequestFormat
			// 
			this.panelRequestFormat.BackColor = System.Drawing.SystemColors.Window;
			this.panelRequestFormat.Controls.Add(this.label5);
			this.panelRequestFormat.Controls.Add(this.enumComboBoxRestFormatType);
			this.panelRequestFormat.Location = new System.Drawing.Point(3, 19);
			this.panelRequestFormat.Name = "panelRequestFormat";
			this.panelRequestFormat.Size = new System.Drawing.Size(267, 28);
			this.panelRequestFormat.TabIndex = 18;
			// 
			// label5
			// 
			this.label5.AutoEllipsis = true;
			this.label5.BackColor = System.Drawing.SystemColors.Window;
			this.label5.Location = new System.Drawing.Point(3, 8);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(110, 17);
			this.label5.TabIndex = 15;
			this.label5.Text = "Layout Format:";
			// 
			// enumComboBoxRestFormatType
			// 
			this.enumComboBoxRestFormatType.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.enumComboBoxRestFormatType.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.enumComboBoxRestFormatType.BackColor = System.Drawing.SystemColors.Window;
			this.enumComboBoxRestFormatType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.enumComboBoxRestFormatType.FormattingEnabled = true;
			this.enumComboBoxRestFormatType.Location = new System.Drawing.Point(119, 5);
			this.enumComboBoxRestFormatType.Name = "enumComboBoxRestFormatType";
			this.enumComboBoxRestFormatType.Size = new System.Drawing.Size(146, 21);
			this.enumComboBoxRestFormatType.TabIndex = 16;
			// 
			// button1
			// 
			this.button1.BackColor = System.Drawing.SystemColors.Window;
			this.button1.Location = new System.Drawing.Point(286, 52);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(74, 23);
			this.button1.TabIndex = 2;
			this.button1.Text = "Build Layout";
			this.button1.UseVisualStyleBackColor = false;
			// 
			// label1
			// 
			this.label1.AutoEllipsis = true;
			this.label1.BackColor = System.Drawing.SystemColors.Window;
			this.label1.Location = new System.Drawing.Point(3, 54);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(113, 17);
			this.label1.TabIndex = 5;
			this.label1.Text = "Pick an Option:";
			// 
			// enumComboBoxOptions
			// 
			this.enumComboBoxOptions.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.enumComboBoxOptions.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.enumComboBoxOptions.BackColor = System.Drawing.SystemColors.Window;
			this.enumComboBoxOptions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.enumComboBoxOptions.FormattingEnabled = true;
			this.enumComboBoxOptions.Location = new System.Drawing.Point(123, 52);
			this.enumComboBoxOptions.Name = "enumComboBoxOptions";
			this.enumComboBoxOptions.Size = new System.Drawing.Size(148, 21);
			this.enumComboBoxOptions.TabIndex = 4;
			// 
			// xmlSchemaOptions
			// 
			this.xmlSchemaOptions.AllowSkinning = true;
			this.xmlSchemaOptions.BackColor = System.Drawing.SystemColors.Window;
			this.xmlSchemaOptions.Description = "Schema Location";
			this.xmlSchemaOptions.DirectoryDefaultTag = "GeneralDirectory";
			this.xmlSchemaOptions.Dock = System.Windows.Forms.DockStyle.Top;
			this.xmlSchemaOptions.EnableGeneration = false;
			this.xmlSchemaOptions.FilePathLabelText = "File Path:";
			this.xmlSchemaOptions.FileTypes = FileTypes.Xsd;
			this.xmlSchemaOptions.FileUsage = FileUsage.Read;
			this.xmlSchemaOptions.IsDirectory = false;
			this.xmlSchemaOptions.IsJson = false;
			this.xmlSchemaOptions.Location = new System.Drawing.Point(0, 83);
			this.xmlSchemaOptions.Name = "xmlSchemaOptions";
			this.xmlSchemaOptions.Size = new System.Drawing.Size(691, 68);
			this.xmlSchemaOptions.TabIndex = 11;
			// 
			// panelBottom
			// 
			this.panelBottom.BackColor = System.Drawing.SystemColors.Window;
			this.panelBottom.Controls.Add(this.splitter1);
			this.panelBottom.Controls.Add(this.groupBoxLayout);
			this.panelBottom.Controls.Add(this.panelSampleText);
			this.panelBottom.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelBottom.Location = new System.Drawing.Point(0, 83);
			this.panelBottom.Name = "panelBottom";
			this.panelBottom.Size = new System.Drawing.Size(691, 478);
			this.panelBottom.TabIndex = 13;
			// 
			// splitter1
			// 
			this.splitter1.BackColor = System.Drawing.SystemColors.Window;
			this.splitter1.Location = new System.Drawing.Point(296, 0);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(3, 478);
			this.splitter1.TabIndex = 9;
			this.splitter1.TabStop = false;
			// 
			// groupBoxLayout
			// 
			this.groupBoxLayout.BackColor = System.Drawing.SystemColors.Window;
			this.groupBoxLayout.Controls.Add(this.treeView);
			this.groupBoxLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBoxLayout.Location = new System.Drawing.Point(296, 0);
			this.groupBoxLayout.Name = "groupBoxLayout";
			this.groupBoxLayout.Size = new System.Drawing.Size(395, 478);
			this.groupBoxLayout.TabIndex = 8;
			this.groupBoxLayout.TabStop = false;
			this.groupBoxLayout.Text = "Input Layout";
			// 
			// treeView
			// 
			this.treeView.BackColor = System.Drawing.SystemColors.Window;
			this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeView.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
			this.treeView.HideSelection = false;
			this.treeView.Location = new System.Drawing.Point(3, 16);
			this.treeView.MultiSelect = false;
			this.treeView.Name = "treeView";
			this.treeView.NodeOrder = NodeOrder.None;
			this.treeView.PathSeparator = ".";
			this.treeView.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			this.treeView.ShowChildNodes = true;
			this.treeView.ShowDataTypes = true;
			this.treeView.ShowElementNode = true;
			this.treeView.Size = new System.Drawing.Size(389, 459);
			this.treeView.TabIndex = 0;
			// 
			// panelSampleText
			// 
			this.panelSampleText.BackColor = System.Drawing.SystemColors.Window;
			this.panelSampleText.Controls.Add(this.groupBoxSampleText);
			this.panelSampleText.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelSampleText.Location = new System.Drawing.Point(0, 0);
			this.panelSampleText.Name = "panelSampleText";
			this.panelSampleText.Size = new System.Drawing.Size(296, 478);
			this.panelSampleText.TabIndex = 6;
			// 
			// groupBoxSampleText
			// 
			this.groupBoxSampleText.BackColor = System.Drawing.SystemColors.Window;
			this.groupBoxSampleText.Controls.Add(this.textBoxSampleXml);
			this.groupBoxSampleText.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBoxSampleText.Location = new System.Drawing.Point(0, 0);
			this.groupBoxSampleText.Name = "groupBoxSampleText";
			this.groupBoxSampleText.Size = new System.Drawing.Size(296, 478);
			this.groupBoxSampleText.TabIndex = 0;
			this.groupBoxSampleText.TabStop = false;
			this.groupBoxSampleText.Text = "Sample Layout Text";
			// 
			// textBoxSampleXml
			// 
			this.textBoxSampleXml.BackColor = System.Drawing.SystemColors.Window;
			this.textBoxSampleXml.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxSampleXml.Location = new System.Drawing.Point(3, 16);
			this.textBoxSampleXml.Multiline = true;
			this.textBoxSampleXml.Name = "textBoxSampleXml";
			this.textBoxSampleXml.Size = new System.Drawing.Size(290, 459);
			this.textBoxSampleXml.TabIndex = 0;
			// 
			// RestLayoutEditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.panelBottom);
			this.Controls.Add(this.xmlSchemaOptions);
			this.Controls.Add(this.groupBoxOptions);
			this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.Name = "RestLayoutEditor";
			this.Size = new System.Drawing.Size(691, 561);
			this.groupBoxOptions.ResumeLayout(false);
			this.groupBoxOptions.PerformLayout();
			this.panelEncoding.ResumeLayout(false);
			this.panelRequestFormat.ResumeLayout(false);
			this.panelBottom.ResumeLayout(false);
			this.groupBoxLayout.ResumeLayout(false);
			this.panelSampleText.ResumeLayout(false);
			this.groupBoxSampleText.ResumeLayout(false);
			this.groupBoxSampleText.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

		#region Localization

		protected override void LocalizeStrings()
		{
			// Base strings are applied first, then this control's captions, display member and
			// path separator are taken from the localized resources, replacing the designer
			// values.
			base.LocalizeStrings();
			this.groupBoxOptions.Text = Localization.Localizable.Controls.RestLayoutEditor_groupBoxOptions_Text;
			this.labelEncoding.Text = Localization.Localizable.Controls.RestLayoutEditor_labelEncoding_Text;
			this.comboBoxEncoding1.DisplayMember = Localization.Localizable.Controls.RestLayoutEditor_comboBoxEncoding1_DisplayMember;
			this.label5.Text = Localization.Localizable.Controls.RestLayoutEditor_label5_Text;
			this.button1.Text = Localization.Localizable.Controls.RestLayoutEditor_button1_Text;
			this.label1.Text = Localization.Localizable.Controls.RestLayoutEditor_label1_Text;
			this.xmlSchemaOptions.Description = Localization.Localizable.Controls.RestLayoutEditor_xmlSchemaOptions_Description;
			this.xmlSchemaOptions.DirectoryDefaultTag = Localization.Localizable.Controls.RestLayoutEditor_xmlSchemaOptions_DirectoryDefaultTag;
			this.xmlSchemaOptions.FilePathLabelText = Localization.Localizable.Controls.RestLayoutEditor_xmlSchemaOptions_FilePathLabelText;
			this.groupBoxLayout.Text = Localization.Localizable.Controls.RestLayoutEditor_groupBoxLayout_Text;
			this.treeView.PathSeparator = Localization.Localizable.Controls.RestLayoutEditor_treeView_PathSeparator;
			this.groupBoxSampleText.Text = Localization.Localizable.Controls.RestLayoutEditor_groupBoxSampleText_Text;
		}

		#endregion
	}
}
