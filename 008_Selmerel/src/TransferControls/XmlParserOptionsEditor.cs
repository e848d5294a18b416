/*
 * Edits the XML parser settings of a dataflow item, and also builder settings when the item is an
 * XML builder. RefreshView copies values from Action into the controls while _ModifiedByRefresh is
 * set. The change handlers return early while that flag is true; otherwise they write the edited
 * value straight back to the item. A path picked in the schema picker is written to both the
 * item's XSD path and its layout's reader options.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Dataflow = Selmerel.Transfer.Dataflow;

namespace Selmerel.TransferControls
{
    public class XmlParserOptionsEditor : BaseDataFlowItemEditorControl
    {
        #region Private Members

        private CheckBox checkBoxIsJSON;
        private EnumComboBox enumComboBoxBuildOperationType;
        private Label labelBuildOperationType;
        private Label labelRootnode;
        private TextBox textBoxRootNode;
        private GroupBox groupBoxBuilderOptions;
        private Panel panel1;
        protected Transfer.Wizards.XmlSchemaLocation xmlSchemaOptions;

        #endregion

        public XmlParserOptionsEditor()
        {
            InitializeComponent();
            // Subscribed after InitializeComponent, because that is where xmlSchemaOptions is
            // created.
            this.xmlSchemaOptions.FilePathChanged += xmlSchemaOptions_FilePathChanged;
            xmlSchemaOptions.AllowGenerate = false;
        }

        #region Properties

        /// <summary>
        /// Yields null when Action is not a DataflowItemDataXmlParser, since it uses an as cast.
        /// </summary>
        Dataflow.DataflowItemDataXmlParser ParserObject => Action as Dataflow.DataflowItemDataXmlParser;
        #endregion

        #region Event Handlers

        private void xmlSchemaOptions_FilePathChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            // The item and its layout's reader options receive the same UNC path, so both hold the
            // same schema location.
            ParserObject.XsdFilePath = xmlSchemaOptions.FilePath.UncPath;
            ParserObject.XmlLayout.ReaderOptions.SchemaFilePath = xmlSchemaOptions.FilePath.UncPath;
        }

        private void checkBoxIsJSON_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            ParserObject.IsJson = checkBoxIsJSON.Checked;
        }

        /// <summary>
        /// Action is cast to the builder type here, and these controls sit in
        /// groupBoxBuilderOptions, which RefreshView shows only for builder actions.
        /// </summary>
        private void textBoxRootNode_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            (Action as Dataflow.DataflowItemDataXmlBuilder).RootNode = textBoxRootNode.Text;
        }

        private void enumComboBoxBuildOperationType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            (Action as Dataflow.DataflowItemDataXmlBuilder).BuildOperationType = (Dataflow.BuildOperationType)enumComboBoxBuildOperationType.CurrentEnumValue;
        }

        #endregion

        /// <summary>
        /// Delegates directly to the XML layout of the current parser item.
        /// </summary>
        internal void BuildXmlMetaObject()
        {
            ParserObject.XmlLayout.BuildMetaObject();
        }

        #region Base Overrides

        protected override void RefreshView()
        {
            // Set before base.RefreshView and cleared at the end, so control events raised while
            // the controls are being filled don't write values back into the item.
            _ModifiedByRefresh = true;

            base.RefreshView();

            xmlSchemaOptions.Options = ((Transfer.XmlLayout)ParserObject.Layout).WriterOptions;
            xmlSchemaOptions.FilePath.SetPath(ParserObject.XsdFilePath, true);
            checkBoxIsJSON.Checked = ParserObject.IsJson;

            // The builder group is visible only for DataflowItemDataXmlBuilder actions; for any
            // other item its fields are left as they were and not refreshed.
            if (Action is Dataflow.DataflowItemDataXmlBuilder)
            {
                groupBoxBuilderOptions.Visible = true;
                textBoxRootNode.Text = (Action as Dataflow.DataflowItemDataXmlBuilder).RootNode;
                enumComboBoxBuildOperationType.EnumType = typeof(Dataflow.BuildOperationType);
                enumComboBoxBuildOperationType.CurrentEnumValue = (Enum)(Action as Dataflow.DataflowItemDataXmlBuilder).BuildOperationType;
            }
            else
            {
                groupBoxBuilderOptions.Visible = false;
            }

            _ModifiedByRefresh = false;
        }

        #endregion

        #region Component Designer generated code

        private void InitializeComponent()
        {
            xmlSchemaOptions = new Transfer.Wizards.XmlSchemaLocation();
            checkBoxIsJSON = new CheckBox();
            enumComboBoxBuildOperationType = new EnumComboBox();
            labelRootnode = new Label();
            labelBuildOperationType = new Label();
            textBoxRootNode = new TextBox();
            groupBoxBuilderOptions = new GroupBox();
            panel1 = new Panel();
            groupBoxBuilderOptions.SuspendLayout();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // xmlSchemaOptions
            // 
            xmlSchemaOptions.AllowFileEdit = true;
            xmlSchemaOptions.AllowSkinning = true;
            xmlSchemaOptions.ApplyControlFormatting = false;
            xmlSchemaOptions.BackColor = SystemColors.Window;
            xmlSchemaOptions.Description = "Schema Location";
            xmlSchemaOptions.DesignerContext = null;
            xmlSchemaOptions.DirectoryDefaultTag = "GeneralDirectory";
            xmlSchemaOptions.Dock = DockStyle.Top;
            xmlSchemaOptions.EnableGeneration = false;
            xmlSchemaOptions.FileContext = null;
            xmlSchemaOptions.FilePathLabelText = "File Path:";
            xmlSchemaOptions.FileTypes = Core.FileTypes.Xsd;
            xmlSchemaOptions.FileUsage = Core.FileUsage.Read;
            xmlSchemaOptions.IsDirectory = false;
            xmlSchemaOptions.IsJson = false;
            xmlSchemaOptions.Location = new Point(0, 0);
            xmlSchemaOptions.Margin = new Padding(7, 6, 7, 6);
            xmlSchemaOptions.Name = "xmlSchemaOptions";
            xmlSchemaOptions.Size = new Size(535, 70);
            xmlSchemaOptions.TabIndex = 8;
            // 
            // checkBoxIsJSON
            // 
            checkBoxIsJSON.AutoEllipsis = true;
            checkBoxIsJSON.BackColor = SystemColors.Window;
            checkBoxIsJSON.Location = new Point(3, 77);
            checkBoxIsJSON.Name = "checkBoxIsJSON";
            checkBoxIsJSON.Size = new Size(116, 17);
            checkBoxIsJSON.TabIndex = 9;
            checkBoxIsJSON.Text = "JSON Format";
            checkBoxIsJSON.UseVisualStyleBackColor = false;
            checkBoxIsJSON.CheckedChanged += checkBoxIsJSON_CheckedChanged;
            // 
            // enumComboBoxBuildOperationType
            // 
            enumComboBoxBuildOperationType.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            enumComboBoxBuildOperationType.AutoCompleteSource = AutoCompleteSource.ListItems;
            enumComboBoxBuildOperationType.BackColor = SystemColors.Window;
            enumComboBoxBuildOperationType.DropDownStyle = ComboBoxStyle.DropDownList;
            enumComboBoxBuildOperationType.FormattingEnabled = true;
            enumComboBoxBuildOperationType.Location = new Point(164, 15);
            enumComboBoxBuildOperationType.Name = "enumComboBoxBuildOperationType";
            enumComboBoxBuildOperationType.Size = new Size(165, 21);
            enumComboBoxBuildOperationType.TabIndex = 1;
            enumComboBoxBuildOperationType.SelectedIndexChanged += enumComboBoxBuildOperationType_SelectedIndexChanged;

            // 
            // labelRootnode
            // 
            labelRootnode.AutoEllipsis = true;
            labelRootnode.BackColor = SystemColors.Window;
            labelRootnode.Location = new Point(2, 51);
            labelRootnode.Name = "labelRootnode";
            labelRootnode.Size = new Size(157, 17);
            labelRootnode.TabIndex = 2;
            labelRootnode.Text = "Root Node:";
            // 
            // labelBuildOperationType
            // 
            labelBuildOperationType.AutoEllipsis = true;
            labelBuildOperationType.BackColor = SystemColors.Window;
            labelBuildOperationType.Location = new Point(6, 18);
            labelBuildOperationType.Name = "labelBuildOperationType";
            labelBuildOperationType.Size = new Size(158, 17);
            labelBuildOperationType.TabIndex = 3;
            labelBuildOperationType.Text = "Build Operation Type:";
            // 
            // textBoxRootNode
            // 
            textBoxRootNode.BackColor = SystemColors.Window;
            textBoxRootNode.Location = new Point(164, 51);
            textBoxRootNode.Name = "textBoxRootNode";
            textBoxRootNode.Size = new Size(351, 20);
            textBoxRootNode.TabIndex = 4;
            textBoxRootNode.TextChanged += textBoxRootNode_TextChanged;
            // 
            // groupBoxBuilderOptions
            // 
            groupBoxBuilderOptions.BackColor = SystemColors.Window;
            groupBoxBuilderOptions.Controls.Add(textBoxRootNode);
            groupBoxBuilderOptions.Controls.Add(labelBuildOperationType);
            groupBoxBuilderOptions.Controls.Add(enumComboBoxBuildOperationType);
            groupBoxBuilderOptions.Controls.Add(labelRootnode);
            groupBoxBuilderOptions.Location = new Point(3, 101);
            groupBoxBuilderOptions.Name = "groupBoxBuilderOptions";
            groupBoxBuilderOptions.Size = new Size(524, 86);
            groupBoxBuilderOptions.TabIndex = 11;
            groupBoxBuilderOptions.TabStop = false;
            groupBoxBuilderOptions.Text = "Builder Options";
            // 
            // panel1
            // 
            panel1.Controls.Add(xmlSchemaOptions);
            panel1.Controls.Add(groupBoxBuilderOptions);
            panel1.Controls.Add(checkBoxIsJSON);
            panel1.Dock = DockStyle.Top;
            panel1.Location = new Point(0, 0);
            panel1.Margin = new Padding(2, 2, 2, 2);
            panel1.Name = "panel1";
            panel1.Size = new Size(535, 205);
            panel1.TabIndex = 12;
            // 
            // XmlParserOptionsEditor
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            Controls.Add(panel1);
            Margin = new Padding(4, 4, 4, 4);
            Name = "XmlParserOptionsEditor";
            Size = new Size(535, 462);
            SizeChanged += XmlParserOptionsEditor_SizeChanged;
            groupBoxBuilderOptions.ResumeLayout(false);
            groupBoxBuilderOptions.PerformLayout();
            panel1.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Replaces the fixed English texts assigned in InitializeComponent with localized resource
        /// strings.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            xmlSchemaOptions.Description = Localizable.Controls.XmlParserOptionsEditor_xmlSchemaOptions_Description;
            xmlSchemaOptions.DirectoryDefaultTag = Localizable.Controls.XmlParserOptionsEditor_xmlSchemaOptions_DirectoryDefaultTag;
            xmlSchemaOptions.FilePathLabelText = Localizable.Controls.XmlParserOptionsEditor_xmlSchemaOptions_FilePathLabelText;
            checkBoxIsJSON.Text = Localizable.Controls.XmlParserOptionsEditor_checkBoxIsJSON_Text;
            labelRootnode.Text = Localizable.Controls.XmlParserOptionsEditor_labelRootnode_Text;
            labelBuildOperationType.Text = Localizable.Controls.XmlParserOptionsEditor_labelBuildOperationType_Text;
            groupBoxBuilderOptions.Text = Localizable.Controls.XmlParserOptionsEditor_groupBoxBuilderOptions_Text;
        }

        private void XmlParserOptionsEditor_SizeChanged(object sender, EventArgs e)
        {
            // The group sits at x = 3, so subtracting 3 keeps its right edge on the control's
            // right edge; a 535-wide control gives a 532-wide group spanning 3 to 535.
            groupBoxBuilderOptions.Width = Width - 3; 
        }
    }
}
