/*
 * Edits an XML parser or builder item: the XSD schema file path, the JSON flag, and for builders
 * the root node name and build operation type. Handlers write control values into the item and
 * return early while `_ModifiedByRefresh` is set. `RefreshView` loads the item into the controls
 * under that flag and shows the builder group only for `DataflowItemDataXmlBuilder` items. The
 * `DesignerContext` setter hands a non-null context on to the embedded schema options control.
 * `BuildXmlMetaObject` rebuilds the layout's meta object when outside code asks for it.
 */
using System;
using System.Windows;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.BaseControls;
using Selmerel.Transfer;
using Selmerel.Localization;

namespace Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.Contained_Controls.Parser_Editors
{
    // ReSharper disable once RedundantExtendsListEntry
    public partial class XmlParserOptionsEditorWPF : BaseDataFlowItemEditorControlWPF
    {
        public override DesignerContext DesignerContext
        {
            get => base.DesignerContext;
            set
            {
                base.DesignerContext = value;

                // A null context is stored on the base class but not forwarded, so the schema
                // control keeps its previous context.
                if(value!=null)
                    xmlSchemaOptions.DesignerContext = value;
            }
        }

        public XmlParserOptionsEditorWPF()
        {
            InitializeComponent();

            xmlSchemaOptions.FilePathChanged += xmlSchemaOptions_FilePathChanged;

            // Schema generation is switched off for this editor; the schema control is used only
            // to pick a file.
            xmlSchemaOptions.AllowGenerate = false;
            checkBoxIsJSON.Click += checkBoxIsJSON_CheckedChanged;
            enumComboBoxBuildOperationType.SelectionChanged += enumComboBoxBuildOperationType_SelectedIndexChanged;
            textBoxRootNode.TextChanged += textBoxRootNode_TextChanged;
        }

        /// <summary>
        /// The `as` cast yields null when `Action` is not a `DataflowItemDataXmlParser`.
        /// </summary>
        private DataflowItemDataXmlParser ParserObject { get { return Action as DataflowItemDataXmlParser; } }

        private void xmlSchemaOptions_FilePathChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            // The same path is stored in two places, on the item and in the layout's reader
            // options, so both stay in step. `RefreshView` reads back only `XsdFilePath`.
            ParserObject.XsdFilePath = xmlSchemaOptions.FilePath.UncPath;
            ParserObject.XmlLayout.ReaderOptions.SchemaFilePath = xmlSchemaOptions.FilePath.UncPath;
        }

        private void checkBoxIsJSON_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            ParserObject.IsJson = checkBoxIsJSON.IsChecked.GetValueOrDefault();
        }

        private void textBoxRootNode_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            (Action as DataflowItemDataXmlBuilder).RootNode = textBoxRootNode.Text;
        }


        /// <summary>
        /// Only meaningful for builders, since the group holding this combo is visible only for
        /// `DataflowItemDataXmlBuilder` items.
        /// </summary>
        private void enumComboBoxBuildOperationType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            (Action as DataflowItemDataXmlBuilder).BuildOperationType =
                (BuildOperationType)enumComboBoxBuildOperationType.CurrentEnumValue;
        }

        /// <summary>
        /// Nothing in this control calls this method; it runs only when outside code does.
        /// </summary>
        public void BuildXmlMetaObject()
        {
            ParserObject.XmlLayout.BuildMetaObject(null);
        }

        protected override void RefreshView()
        {
            _ModifiedByRefresh = true;
            base.RefreshView();

            // The schema control is bound to the layout's writer options before the path and flags
            // are loaded.
            xmlSchemaOptions.Options = ((XmlLayout)ParserObject.Layout).WriterOptions;

            xmlSchemaOptions.FilePath.SetPath(ParserObject.XsdFilePath, true);
            checkBoxIsJSON.IsChecked = ParserObject.IsJson;

            // Root node and build operation type are shown and loaded only for builders; for
            // parsers the group is collapsed and left untouched.
            if (Action is DataflowItemDataXmlBuilder)
            {
                groupBoxBuilderOptions.Visibility = Visibility.Visible;
                textBoxRootNode.Text = (Action as DataflowItemDataXmlBuilder).RootNode;
                enumComboBoxBuildOperationType.EnumType = typeof(BuildOperationType);
                enumComboBoxBuildOperationType.CurrentEnumValue = (Action as DataflowItemDataXmlBuilder).BuildOperationType;
            }
            else
            {
                groupBoxBuilderOptions.Visibility = Visibility.Collapsed;
            }

            _ModifiedByRefresh = false;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            // Labels and texts for the embedded schema control are set here along with the
            // control's own captions.
            xmlSchemaOptions.Description = Localizable.Controls.XmlParserOptionsEditor_xmlSchemaOptions_Description;
            xmlSchemaOptions.DirectoryDefaultTag = Localizable.Controls.XmlParserOptionsEditor_xmlSchemaOptions_DirectoryDefaultTag;
            xmlSchemaOptions.FilePathLabelText = Localizable.Controls.XmlParserOptionsEditor_xmlSchemaOptions_FilePathLabelText;
            checkBoxIsJSON.Content = Localizable.Controls.XmlParserOptionsEditor_checkBoxIsJSON_Text;
            labelRootnode.Content = Localizable.Controls.XmlParserOptionsEditor_labelRootnode_Text;
            labelBuildOperationType.Content = Localizable.Controls.XmlParserOptionsEditor_labelBuildOperationType_Text;
            groupBoxBuilderOptions.Header = Localizable.Controls.XmlParserOptionsEditor_groupBoxBuilderOptions_Text;
        }

    }
}
