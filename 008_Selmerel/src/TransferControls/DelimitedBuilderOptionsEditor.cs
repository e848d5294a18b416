/*
 * Binds three combo boxes to the delimited-builder settings held by the editor's Action: the field
 * delimiter, the quote character and the build operation type. RefreshView copies the model into
 * the controls, and the event handlers copy each user change back into the model. The shared
 * _ModifiedByRefresh flag is raised while code fills the controls, so the handlers ignore those
 * changes and do not write them back. LocalizeStrings replaces the designer label texts with
 * localized ones.
 */
namespace Selmerel.TransferControls
{
    using System;
    using System.Windows.Forms;

    using Selmerel.Transfer.Dataflow;
    using Selmerel.WindowsControls;

    public class DelimitedBuilderOptionsEditor : BaseDataFlowItemEditorControl
    {

        #region Constructor
        public DelimitedBuilderOptionsEditor()
        {
            // The flag stays raised through InitializeComponent because that method already hooks
            // the build-operation combo, and its handler would otherwise write into a model that
            // may not be set yet.
            _ModifiedByRefresh = true;

            InitializeComponent();
            comboBoxFieldDelimiter.SelectedIndexChanged += new EventHandler(comboBoxFieldDelimiter_SelectedIndexChanged);
            // Typed text goes through the same handler as a list pick, so a delimiter entered by
            // hand also reaches the model.
            comboBoxFieldDelimiter.TextChanged += comboBoxFieldDelimiter_SelectedIndexChanged;
            comboBoxQuoteChar.SelectedIndexChanged += new EventHandler(comboBoxQuoteChar_SelectedIndexChanged);
            comboBoxQuoteChar.TextChanged += comboBoxQuoteChar_TextChanged;

            _ModifiedByRefresh = false;
        }

        /// <summary>
        /// Cast with as, so it is null when Action holds some other item type.
        /// </summary>
        private DataflowItemDataDelimitedBuilder BuildedrObject => Action as DataflowItemDataDelimitedBuilder;

        #endregion

        #region Event Handlers
        private void comboBoxFieldDelimiter_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(_ModifiedByRefresh) return;
            BuildedrObject.FieldDelimiter = comboBoxFieldDelimiter.Delimiter;
        }

        private void comboBoxQuoteChar_SelectedIndexChanged(object sender, EventArgs e)
        {
			if(_ModifiedByRefresh) return;
			BuildedrObject.QuoteChar = comboBoxQuoteChar.SelectedQuoteChar;
        }

		private void comboBoxQuoteChar_TextChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh) return;

			// Empty or whitespace-only text clears the qualifier by storing the null character.
			if (string.IsNullOrWhiteSpace(comboBoxQuoteChar.Text))
			{
				BuildedrObject.QuoteChar = '\0';
				return;
			}
			// For example, typing "ab" shows the message and puts back the model's current
			// character; that reset raises TextChanged again with a single character.
			if (comboBoxQuoteChar.Text.Length > 1)
			{
				InfoBox.Show(Localization.Localizable.Messages.TextQualifierCanOnlyBeNullOrSingleCharacter.Text);
				comboBoxQuoteChar.Text = new string(BuildedrObject.QuoteChar, 1);
				return;
			}
			BuildedrObject.QuoteChar = comboBoxQuoteChar.Text[0];
		}
		
		private void enumComboBoxBuildOperationType_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(_ModifiedByRefresh) return;
			BuildedrObject.BuildOperationType = (BuildOperationType) enumComboBoxBuildOperationType.CurrentEnumValue;
		}

		#endregion

		#region Overridden Methods
		protected override void RefreshView()
		{
			// Raised around the whole refresh, including the base call, so assigning the controls
			// here does not echo back into the model.
			_ModifiedByRefresh = true;

			base.RefreshView();
			comboBoxFieldDelimiter.Delimiter = BuildedrObject.FieldDelimiter;
			comboBoxQuoteChar.SelectedQuoteChar = BuildedrObject.QuoteChar;
			enumComboBoxBuildOperationType.EnumType = typeof (BuildOperationType);
			enumComboBoxBuildOperationType.CurrentEnumValue = (Enum) BuildedrObject.BuildOperationType;

			_ModifiedByRefresh = false;
		}
		
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			label5.Text = Localization.Localizable.Controls.DelimitedBuilderOptionsEditor_label5_Text;
			label4.Text = Localization.Localizable.Controls.DelimitedBuilderOptionsEditor_label4_Text;
			label1.Text = Localization.Localizable.Controls.DelimitedBuilderOptionsEditor_label1_Text;
			groupBoxBuilderOptions.Text = Localization.Localizable.Controls.DelimitedBuilderOptionsEditor_groupBoxBuilderOptions_Text;
			labelBuildOperationType.Text = Localization.Localizable.Controls.DelimitedBuilderOptionsEditor_labelBuildOperationType_Text;

		}

		#endregion

		#region Windows Forms Designer Generated Code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label5 = new System.Windows.Forms.Label();
			this.comboBoxQuoteChar = new Selmerel.WindowsControls.ComboBoxQuoteChar();
			this.label4 = new System.Windows.Forms.Label();
			this.comboBoxFieldDelimiter = new Selmerel.WindowsControls.ComboBoxFieldDelimiter();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBoxBuilderOptions = new System.Windows.Forms.GroupBox();
			this.labelBuildOperationType = new System.Windows.Forms.Label();
			this.enumComboBoxBuildOperationType = new Selmerel.WindowsControls.EnumComboBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panelTextQualifier = new System.Windows.Forms.Panel();
			this.panelFieldDelimiter = new System.Windows.Forms.Panel();
			this.groupBox1.SuspendLayout();
			this.groupBoxBuilderOptions.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panelTextQualifier.SuspendLayout();
			this.panelFieldDelimiter.SuspendLayout();
			this.SuspendLayout();
			// 
			// label5
			// 
			this.label5.AutoEllipsis = true;
			this.label5.BackColor = System.Drawing.SystemColors.Window;
			this.label5.ForeColor = System.Drawing.Color.Gray;
			this.label5.Location = new System.Drawing.Point(3, 8);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(521, 17);
			this.label5.TabIndex = 0;
			this.label5.Text = "(* Select an item from list or enter a field delimiter not in the list)";
			// 
			// comboBoxQuoteChar
			// 
			this.comboBoxQuoteChar.BackColor = System.Drawing.SystemColors.Window;
			this.comboBoxQuoteChar.FormattingEnabled = true;
			this.comboBoxQuoteChar.Location = new System.Drawing.Point(140, 9);
			this.comboBoxQuoteChar.Name = "comboBoxQuoteChar";
			this.comboBoxQuoteChar.Size = new System.Drawing.Size(143, 21);
			this.comboBoxQuoteChar.TabIndex = 2;
			// 
			// label4
			// 
			this.label4.AutoEllipsis = true;
			this.label4.BackColor = System.Drawing.SystemColors.Window;
			this.label4.Location = new System.Drawing.Point(3, 9);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(119, 17);
			this.label4.TabIndex = 0;
			this.label4.Text = "Text Qualifier:";
			// 
			// comboBoxFieldDelimiter
			// 
			this.comboBoxFieldDelimiter.BackColor = System.Drawing.SystemColors.Window;
			this.comboBoxFieldDelimiter.Delimiter = "";
			this.comboBoxFieldDelimiter.FormattingEnabled = true;
			this.comboBoxFieldDelimiter.Location = new System.Drawing.Point(140, 11);
			this.comboBoxFieldDelimiter.Name = "comboBoxFieldDelimiter";
			this.comboBoxFieldDelimiter.Size = new System.Drawing.Size(143, 21);
			this.comboBoxFieldDelimiter.TabIndex = 1;
			// 
			// label1
			// 
			this.label1.AutoEllipsis = true;
			this.label1.BackColor = System.Drawing.SystemColors.Window;
			this.label1.Location = new System.Drawing.Point(3, 11);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(119, 17);
			this.label1.TabIndex = 0;
			this.label1.Text = "Field Delimiter*:";
			// 
			// groupBox1
			// 
			this.groupBox1.BackColor = System.Drawing.SystemColors.Window;
			this.groupBox1.Controls.Add(this.groupBoxBuilderOptions);
			this.groupBox1.Controls.Add(this.panel1);
			this.groupBox1.Controls.Add(this.panelTextQualifier);
			this.groupBox1.Controls.Add(this.panelFieldDelimiter);
			this.groupBox1.Location = new System.Drawing.Point(6, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(535, 217);
			this.groupBox1.TabIndex = 21;
			this.groupBox1.TabStop = false;
			// 
			// groupBoxBuilderOptions
			// 
			this.groupBoxBuilderOptions.BackColor = System.Drawing.SystemColors.Window;
			this.groupBoxBuilderOptions.Controls.Add(this.labelBuildOperationType);
			this.groupBoxBuilderOptions.Controls.Add(this.enumComboBoxBuildOperationType);
			this.groupBoxBuilderOptions.Location = new System.Drawing.Point(3, 122);
			this.groupBoxBuilderOptions.Name = "groupBoxBuilderOptions";
			this.groupBoxBuilderOptions.Size = new System.Drawing.Size(524, 50);
			this.groupBoxBuilderOptions.TabIndex = 25;
			this.groupBoxBuilderOptions.TabStop = false;
			this.groupBoxBuilderOptions.Text = "Builder Options";
			// 
			// labelBuildOperationType
			// 
			this.labelBuildOperationType.AutoEllipsis = true;
			this.labelBuildOperationType.BackColor = System.Drawing.SystemColors.Window;
			this.labelBuildOperationType.Location = new System.Drawing.Point(3, 18);
			this.labelBuildOperationType.Name = "labelBuildOperationType";
			this.labelBuildOperationType.Size = new System.Drawing.Size(131, 20);
			this.labelBuildOperationType.TabIndex = 0;
			this.labelBuildOperationType.Text = "Build Operation Type:";
			// 
			// enumComboBoxBuildOperationType
			// 
			this.enumComboBoxBuildOperationType.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.enumComboBoxBuildOperationType.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.enumComboBoxBuildOperationType.BackColor = System.Drawing.SystemColors.Window;
			this.enumComboBoxBuildOperationType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.enumComboBoxBuildOperationType.FormattingEnabled = true;
			this.enumComboBoxBuildOperationType.Location = new System.Drawing.Point(140, 15);
			this.enumComboBoxBuildOperationType.Name = "enumComboBoxBuildOperationType";
			this.enumComboBoxBuildOperationType.Size = new System.Drawing.Size(143, 21);
			this.enumComboBoxBuildOperationType.TabIndex = 3;
			this.enumComboBoxBuildOperationType.SelectedIndexChanged += new System.EventHandler(this.enumComboBoxBuildOperationType_SelectedIndexChanged);
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.SystemColors.Window;
			this.panel1.Controls.Add(this.label5);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(3, 86);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(529, 30);
			this.panel1.TabIndex = 24;
			// 
			// panelTextQualifier
			// 
			this.panelTextQualifier.BackColor = System.Drawing.SystemColors.Window;
			this.panelTextQualifier.Controls.Add(this.label4);
			this.panelTextQualifier.Controls.Add(this.comboBoxQuoteChar);
			this.panelTextQualifier.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelTextQualifier.Location = new System.Drawing.Point(3, 54);
			this.panelTextQualifier.Name = "panelTextQualifier";
			this.panelTextQualifier.Size = new System.Drawing.Size(529, 32);
			this.panelTextQualifier.TabIndex = 23;
			// 
			// panelFieldDelimiter
			// 
			this.panelFieldDelimiter.BackColor = System.Drawing.SystemColors.Window;
			this.panelFieldDelimiter.Controls.Add(this.label1);
			this.panelFieldDelimiter.Controls.Add(this.comboBoxFieldDelimiter);
			this.panelFieldDelimiter.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelFieldDelimiter.Location = new System.Drawing.Point(3, 16);
			this.panelFieldDelimiter.Name = "panelFieldDelimiter";
			this.panelFieldDelimiter.Size = new System.Drawing.Size(529, 38);
			this.panelFieldDelimiter.TabIndex = 0;
			// 
			// DelimitedBuilderOptionsEditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.groupBox1);
			this.Margin = new System.Windows.Forms.Padding(4);
			this.Name = "DelimitedBuilderOptionsEditor";
			this.Size = new System.Drawing.Size(725, 634);
			this.groupBox1.ResumeLayout(false);
			this.groupBoxBuilderOptions.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panelTextQualifier.ResumeLayout(false);
			this.panelFieldDelimiter.ResumeLayout(false);
			this.ResumeLayout(false);

		}


		#endregion

        /// <summary>
        /// Protected, unlike the other controls, so derived editors can reach the delimiter and
        /// quote-char boxes.
        /// </summary>
        protected ComboBoxFieldDelimiter comboBoxFieldDelimiter;
        protected ComboBoxQuoteChar comboBoxQuoteChar;
		private Label label1;
        private Label label4;
        private GroupBox groupBox1;
        private Panel panel1;
        private Panel panelTextQualifier;
        private Panel panelFieldDelimiter;
        private GroupBox groupBoxBuilderOptions;
        private Label labelBuildOperationType;
        private EnumComboBox enumComboBoxBuildOperationType;
        private Label label5;
    }
}
