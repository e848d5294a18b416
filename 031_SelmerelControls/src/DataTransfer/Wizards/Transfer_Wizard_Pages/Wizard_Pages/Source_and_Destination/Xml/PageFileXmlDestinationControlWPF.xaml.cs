/*
 * Edits the settings of an XML destination on a transfer wizard page: the output file, where the
 * schema comes from, the root and object element names, encoding and formatting flags, JSON output
 * and unique-file writing. RefreshView loads the item's XmlLayout and its WriterOptions into the
 * fields and controls. It sets _Refreshing while doing so, so the change handlers ignore those
 * updates made in code. After that, each handler writes one control's value back into the options
 * or the layout. Handlers that change schema inputs set _SchemaDirty, and the schema is rebuilt
 * through BuildSchema only when the root element list opens or the schema is saved to a file.
 * RefreshView must run before any handler or schema method, since they all read _XmlLayout and
 * _Options.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Xml.Schema;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.BaseControls.Common;
using Selmerel.BaseControls.IDE;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;
using static Selmerel.Localization.Localizable;
using BaseDataFlowItemFileEditorControlWPF = Selmerel.BaseControls.BaseDataFlowItemFileEditorControlWPF;
using DefaultManager = Selmerel.WindowsControls.DefaultManager;

namespace Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.Source_and_Destination.Xml
{
    /// <summary>
    /// Interaction logic for PageFileXmlDestinationControlWPF.xaml
    /// </summary>
    public partial class PageFileXmlDestinationControlWPF : BaseDataFlowItemFileEditorControlWPF
    {
        /// <summary>
        /// Forwards the designer context to the embedded file path control as well, so both
        /// controls share the same context.
        /// </summary>
        public override DesignerContext DesignerContext
        {
            get => base.DesignerContext;
            set
            {
                base.DesignerContext = value;
                pageFileControl.DesignerContext = value;
            }
        }

        /// <summary>
        /// True when the layout has no meta yet or a schema input changed since the last build that
        /// finished; FillRootObjectOptions applies the same test before rebuilding.
        /// </summary>
        public bool SchemaNeddsRebuilding => _XmlLayout.Meta == null || _SchemaDirty;

        /// <summary>
        /// Writer options of the current XmlLayout, assigned in RefreshView; handlers write
        /// straight into this object, so edits land in the layout without a separate save step.
        /// </summary>
        private XmlWriterOptions _Options;

        /// <summary>
        /// Set while controls are filled in code; each change handler returns at once while it is
        /// true, so filling neither writes values back nor marks the schema dirty.
        /// </summary>
        protected bool _Refreshing;
        /// <summary>
        /// Set by handlers that change the schema option, schema file, root element or object name;
        /// cleared only after BuildFromSource or ReadFromXsd completes without an exception.
        /// </summary>
        private bool _SchemaDirty;

        /// <summary>
        /// False if we detect a problem with generated schema.
        /// </summary>
        private bool _SchemaOK;

        /// <summary>
        /// The destination item's layout as an XmlLayout, re-read from ItemData on every
        /// RefreshView.
        /// </summary>
        private XmlLayout _XmlLayout;

        public PageFileXmlDestinationControlWPF()
        {
            InitializeComponent();
        }

        #region Public Methods & Functions

        /// <summary>
        /// Reads and writes the resolved output path held in the writer options, so it works only
        /// after RefreshView has set _Options.
        /// </summary>
        public override Core.FilePath FilePath
        {
            get => _Options.FilePathResolved;
            set => _Options.FilePathResolved = value;
        }

        /// <summary>
        /// Always reports FileUsage.Read.
        /// </summary>
        public override FileUsage FileUsage => FileUsage.Read;

        #endregion

        /// <summary>
        /// Writes the checkbox state only when Action is an XML destination item; an indeterminate
        /// checkbox counts as false.
        /// </summary>
        private void CheckboxWriteToUniqueFiles_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            if (this.Action is DataflowItemDataDestinationXml itemData)
                itemData.WriteToUniqueFiles = checkboxWriteToUniqueFiles.IsChecked.GetValueOrDefault();
        }

        /// <summary>
        /// Refills the root element list each time it opens, so it reflects the current schema;
        /// _Refreshing is held so that clearing and refilling the items does not reach
        /// comboBoxRootElement_SelectedIndexChanged and overwrite TopRuleMeta.
        /// </summary>
        private void comboBoxRootElement_DropDown(object sender, EventArgs e)
        {
            _Refreshing = true;
            FillRootObjectOptions();
            SetRootComboValue();
            _Refreshing = false;
        }

        /// <summary>
        /// Dispatches on the schema option: an XSD file read from the configured path, or a schema
        /// built from the source; any other option returns false without building. Both builders
        /// show the error and return false if they catch an exception.
        /// </summary>
        public bool BuildSchema()
        {
            switch (_Options.SchemaOption)
            {
                case SchemaOption.ReadFromSchemaFile:
                    return ReadFromXsd(_Options.XmlSchemaFilePath.UncPath);
                case SchemaOption.GenerateFromSource:
                    return BuildFromSource();
                default:
                    return false;
            }
        }

        /// <summary>
        /// Rebuilds the schema first when it is missing or dirty, and stops with an empty list if
        /// that fails. Items are added only when the schema comes from a file; for a generated
        /// schema the list stays empty after the clear.
        /// </summary>
        private void FillRootObjectOptions()
        {
            comboBoxRootElement.Items.Clear();
            var built = true;
            if (_SchemaDirty || _XmlLayout.Meta == null)
                built = BuildSchema();

            if (!built)
                return;

            if (_XmlLayout == null || _Options.SchemaOption != SchemaOption.ReadFromSchemaFile)
                return;

            var objs = _XmlLayout.RetrieveAllObjects();
            if (objs == null)
                return;

            // Items are shown by their Name property.
            comboBoxRootElement.DisplayMemberPath = "Name";
            comboBoxRootElement.SelectedValue = "XmlElement";

            foreach (IMetaObject obj in objs)
                comboBoxRootElement.Items.Add(obj);
        }

        /// <summary>
        /// A direct cast, so it throws InvalidCastException if Action is another type, unlike the
        /// pattern match in CheckboxWriteToUniqueFiles_CheckedChanged.
        /// </summary>
        private DataflowItemDataDestinationXml ItemData => (DataflowItemDataDestinationXml)Action;

        /// <summary>
        /// Produces a schema set, either by parsing the XSD text already stored on an XmlLayout or
        /// by generating one from the layout meta. It then stores the schema text on _XmlLayout and
        /// rebuilds the meta from it. Returns _SchemaOK, which ValidationEventHandler may have
        /// cleared while the text was parsed.
        /// </summary>
        private bool BuildFromSource()
        {
            try
            {
                // Reset before parsing so only messages raised during this build can mark it bad.
                _SchemaOK = true;

                var schemaSet = new XmlSchemaSet();
                var schemaBuilder = new XmlSchemaBuilder();

                var xmlLayout = ItemData.Layout as XmlLayout;
                if (xmlLayout != null)
                {
                    var reader = new StringReader(xmlLayout.XmlSchemaText);

                    _XmlLayout.CompiledSchemas = xmlLayout.CompiledSchemas;

                    // Errors in the stored text are reported through ValidationEventHandler rather
                    // than thrown.
                    XmlSchema x = XmlSchema.Read(reader, ValidationEventHandler);

                    schemaSet.Add(x);
                }
                else
                {
                    // On the generation path, element names and field mapping come from the
                    // current writer options, and AddChildArrayElement is fixed to false.
                    var options = new ElementBuilderOptions
                    {
                        FieldToXmlConversion = _Options.FieldToXmlConversion,
                        ObjectNode = _Options.ObjectElement,
                        RootElement = _Options.RootElement,
                        AddChildArrayElement = false
                    };

                    schemaBuilder.Build(ItemData.Layout.Meta, options);

                    schemaSet = schemaBuilder.Set;
                }

                // Passing copyRootElement as true keeps an XmlLayout's root element name; for
                // other layouts the name is cleared.
                SetXmlSchemaText(schemaSet, schemaBuilder, copyRootElement: true);

                // Reached only without an exception, so a build that throws leaves the schema
                // dirty and the next opening of the root list tries again.
                _SchemaDirty = false;

                return _SchemaOK;
            }
            catch (TransferException ex)
            {
                InfoBoxWPF.ShowError(ex);
                return false;
            }
        }

        /// <summary>
        /// Creates a <see cref="XmlSchema"/>
        /// </summary>
        private void SaveSchemaToFile(string filePath)
        {
            // Builds the current schema, re-parses the layout's schema text and writes it to
            // filePath. It then switches the page to read its schema from that file and refreshes
            // the controls. If the build fails nothing is written; any exception is shown to the
            // user, and changes made before the failing step stay in place.
            try
            {
                if (!BuildSchema())
                    return;

                // The cast throws if the layout is not an XmlLayout; that exception is caught
                // below and shown.
                var reader = new StringReader(((XmlLayout)ItemData.Layout).XmlSchemaText);
                XmlSchema schema = XmlSchema.Read(reader, ValidationEventHandler);
                schema.SourceUri = filePath;
                var set = new XmlSchemaSet();
                set.Add(schema);
                XmlSchemaManager.WriteSchema(set, filePath);
                // Switching to ReadFromSchemaFile makes later builds load the file just written.
                _Options.XmlSchemaFilePath.SetPath(filePath, true);
                _Options.SchemaOption = SchemaOption.ReadFromSchemaFile;
                RefreshView();
            }
            catch (Exception xcp)
            {
                InfoBoxWPF.ShowError(xcp);
            }
        }

        /// <summary>
        /// Stores the encoding and the pretty-print flag in DefaultManager; the flag is saved as
        /// the bool's string form, for example "True".
        /// </summary>
        public void SaveDefaults()
        {
            DefaultManager.EncodingDestinationXml = _Options.Encoding;
            DefaultManager.FormatDocument = _Options.PrettyPrint.ToString();
        }

        /// <summary>
        /// Serializes the set to text, stores that text with the root element name on _XmlLayout,
        /// and rebuilds the layout meta from it, so the meta, text and root name match.
        /// </summary>
        private void SetXmlSchemaText(XmlSchemaSet set,
                                      XmlSchemaBuilder builder,
                                      bool copyRootElement)
        {
            var writer = new StringWriter();
            XmlSchemaManager.WriteSchema(set, writer);

            // When copyRootElement is false or the layout is not XML, the root name is reset to
            // null, which leaves SetRootComboValue with no stored name to look up.
            if (copyRootElement && ItemData.Layout is XmlLayout)
                _XmlLayout.XmlSchemaRootElementName = ((XmlLayout)ItemData.Layout).XmlSchemaRootElementName;
            else
                _XmlLayout.XmlSchemaRootElementName = null;

            _XmlLayout.XmlSchemaText = writer.ToString();

            // Must follow the text assignment, since it parses XmlSchemaText.
            _XmlLayout.BuildFromSchemaText();
        }

        /// <summary>
        /// Checks the path argument, accepting a valid file path or a cloud path, then loads the
        /// meta from the XSD path held in the options; BuildSchema passes that same path. After an
        /// invalid path or an exception it shows a message and returns false.
        /// </summary>
        public bool ReadFromXsd(string xsdFilePath)
        {
            try
            {
                if (string.IsNullOrEmpty(xsdFilePath) || (!Core.Common.IsFilePathValid(xsdFilePath) && !CloudPath.IsCloudPath(xsdFilePath)))
                {
                    InfoBoxWPF.Show(Messages.PleaseProvideAValidXSDFilePath.Text);
                    return false;
                }

                _SchemaOK = true;
                _XmlLayout.BuildMetaObjectFromFile(_Options.XmlSchemaFilePath.UncPath, DesignerContext.DocumentContext);
                _SchemaDirty = false;
                return _SchemaOK;
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
                return false;
            }
        }

        /// <summary>
        /// Enables controls for the active schema option: the XSD path only when reading from a
        /// file; field-as-attribute and the root and object names only when generating from a
        /// layout that is not already an XmlLayout; copying to a file only when generating. The
        /// root list follows the radio button rather than _Options.
        /// </summary>
        private void SetControlState()
        {
            filePathXmlSchema.IsEnabled = _Options.SchemaOption == SchemaOption.ReadFromSchemaFile;
            checkBoxFieldAsAttribute.IsEnabled = !(ItemData.Layout is XmlLayout) && _Options.SchemaOption == SchemaOption.GenerateFromSource;
            textBoxRootElement.IsEnabled = !(ItemData.Layout is XmlLayout) && _Options.SchemaOption == SchemaOption.GenerateFromSource;
            textBoxObjectName.IsEnabled = textBoxRootElement.IsEnabled;
            buttonCopySchemaToFile.IsEnabled = _Options.SchemaOption == SchemaOption.GenerateFromSource;
            comboBoxRootElement.IsEnabled = radioButtonReadFromSchemaFile.IsChecked.GetValueOrDefault();
        }

        /// <summary>
        /// Reloads _XmlLayout and _Options from the item and pushes each option into its control.
        /// An empty output path gets the file control's default destination name. An empty object
        /// element name takes the layout meta name, so a meta named Customer gives the object
        /// element Customer.
        /// </summary>
        protected override void RefreshView()
        {
            // Set first, so the control assignments below do not fire handlers that would write
            // back.
            _Refreshing = true;
            _XmlLayout = ItemData.Layout as XmlLayout;
            // Requires the item's layout to be an XmlLayout; with any other layout the as-cast
            // yields null and this access throws.
            _Options = _XmlLayout.WriterOptions;

            if (string.IsNullOrEmpty(_XmlLayout.WriterOptions.FilePathResolved.UncPath))
            {
                _XmlLayout.WriterOptions.FilePathResolved.SetPath(pageFileControl.GetDefaultDestinationFileName());
            }

            if (string.IsNullOrEmpty(_Options.ObjectElement))
            {
                BaseLayout layout = ItemData.Layout;
                if (layout != null && layout.Meta != null)
                {
                    _Options.ObjectElement = ItemData.Layout.Meta.Name;
                }
            }

            filePathXmlSchema.DesignerContext = DesignerContext;
            pageFileControl.SetControlFilePath(_Options.FilePathResolved);
            filePathXmlSchema.FilePath = _Options.XmlSchemaFilePath;
            filePathXmlSchema.Options = _Options;
            radioButtonGenerateFromSource.IsChecked = _Options.SchemaOption == SchemaOption.GenerateFromSource;
            radioButtonReadFromSchemaFile.IsChecked = _Options.SchemaOption == SchemaOption.ReadFromSchemaFile;
            textBoxRootElement.Text = _Options.RootElement;
            textBoxObjectName.Text = _Options.ObjectElement;
            checkBoxFieldAsAttribute.IsChecked = _Options.FieldToXmlConversion == FieldToXmlConversion.ConvertFieldToAttributes;
            checkBoxPrettyPrint.IsChecked = _Options.PrettyPrint;
            checkBoxOmitDeclaration.IsChecked = _Options.OmitXMLDeclaration;
            checkBoxOmitRoot.IsChecked = _Options.OmitRoot;
            comboBoxEncoding.SelectedEncodingName = _Options.Encoding;
            checkBoxIsJson.IsChecked = _XmlLayout.IsJson;
            checkboxWriteToUniqueFiles.IsChecked = ItemData.WriteToUniqueFiles;
            // The unique-file option is hidden when the file control reports that it cannot write
            // unique files.
            checkboxWriteToUniqueFiles.Visibility = pageFileControl.CanWriteToUniqueFiles()
                ? Visibility.Visible
                : Visibility.Collapsed;

            // The saved root is selected while _Refreshing is still set, so the selection does not
            // reach TopRuleMeta.
            SetRootComboValue();
            SetControlState();

            _Refreshing = false;
        }

        /// <summary>
        /// Selects the meta object whose name matches the stored root element name. If the list is
        /// empty but schema text exists, it first rebuilds the meta from that text and fills the
        /// list. Schema errors arrive as TransferException and are shown with a hint to check the
        /// schema instead of propagating.
        /// </summary>
        private void SetRootComboValue()
        {
            try
            {
                if(comboBoxRootElement.Items.Count == 0 && !string.IsNullOrEmpty(_XmlLayout.XmlSchemaText))
                { 
                    _XmlLayout.BuildFromSchemaText();
                    FillRootObjectOptions();
                }
                comboBoxRootElement.SelectedItem = _XmlLayout.GetMeta(_XmlLayout.XmlSchemaRootElementName);
            }
            catch (TransferException ex)
            {
                InfoBoxWPF.ShowError(ex, Messages.ErrorFillingRootElementListControl_CheckTheSuppliedSchemaForErrors.Text);
            }
        }

        /// <summary>
        /// Writes the JSON flag directly to the layout, not to the writer options.
        /// </summary>
        private void checkBoxIsJson_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            _XmlLayout.IsJson = checkBoxIsJson.IsChecked.GetValueOrDefault();
        }

        /// <summary>
        /// Calls the base first, then assigns localized text to each header, label, button and the
        /// schema file path control.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            this.groupBox1.Header = Selmerel.Localization.Localizable.Controls.WizardPageFileXmlDestination_groupBox1_Text;
            this.labelRootObject.Content = Selmerel.Localization.Localizable.Controls.WizardPageFileXmlDestination_labelRootObject_Text;
            this.label5.Content = Selmerel.Localization.Localizable.Controls.WizardPageFileXmlDestination_label5_Text;
            this.label1.Content = Selmerel.Localization.Localizable.Controls.WizardPageFileXmlDestination_label1_Text;
            this.label3.Content = Selmerel.Localization.Localizable.Controls.WizardPageFileXmlDestination_label3_Text;
            this.buttonCopySchemaToFile.Content = Selmerel.Localization.Localizable.Controls.WizardPageFileXmlDestination_buttonCopySchemaToFile_Text;
            this.label2.Content = Selmerel.Localization.Localizable.Controls.WizardPageFileXmlDestination_label2_Text;
            this.checkBoxFieldAsAttribute.Content = Selmerel.Localization.Localizable.Controls.WizardPageFileXmlDestination_checkBoxFieldAsAttribute_Text;
            this.radioButtonGenerateFromSource.Content = Selmerel.Localization.Localizable.Controls.WizardPageFileXmlDestination_radioButtonGenerateFromSource_Text;
            this.radioButtonReadFromSchemaFile.Content = Selmerel.Localization.Localizable.Controls.WizardPageFileXmlDestination_radioButtonReadFromSchemaFile_Text;
            this.filePathXmlSchema.Description = Selmerel.Localization.Localizable.Controls.WizardPageFileXmlDestination_filePathXmlSchema_Description;
            this.filePathXmlSchema.DirectoryDefaultTag = Selmerel.Localization.Localizable.Controls.WizardPageFileXmlDestination_filePathXmlSchema_DirectoryDefaultTag;
            this.filePathXmlSchema.FilePathLabelText = Selmerel.Localization.Localizable.Controls.WizardPageFileXmlDestination_filePathXmlSchema_FilePathLabelText;
            this.checkBoxPrettyPrint.Content = Selmerel.Localization.Localizable.Controls.WizardPageFileXmlDestination_checkBoxPrettyPrint_Text;
            this.label4.Content = Selmerel.Localization.Localizable.Controls.WizardPageFileXmlDestination_label4_Text;
            this.groupBoxFileOptions.Header = Selmerel.Localization.Localizable.Controls.WizardPageFileXmlDestination_groupBoxFileOptions_Text;
            this.checkBoxOmitDeclaration.Content = Selmerel.Localization.Localizable.Controls.WizardPageFileXmlDestination_checkBoxOmitDeclaration_Text;
            this.checkBoxIsJson.Content = Selmerel.Localization.Localizable.Controls.WizardPageFileXmlDestination_checkBoxIsJson_Text;       
        }

        /// <summary>
        /// Marks the schema as invalid and reports schema validation errors.
        /// </summary>
        private void ValidationEventHandler(object sender, ValidationEventArgs e)
        {
            // Only error severity counts; warnings neither clear _SchemaOK nor show a message.
            // Each error opens its own message box.
            if (e.Severity == XmlSeverityType.Error)
            {
                _SchemaOK = false;
                InfoBoxWPF.ShowError(string.Format(Messages.ErrorInGeneratedSchemaP0.Text, e.Message));
            }
        }

        #region Event handlers

        /// <summary>
        /// Stores the new XSD path; a blank path stops there without marking the schema dirty.
        /// Otherwise the stored root name is cleared, because it belonged to the previous schema,
        /// and the view is refreshed.
        /// </summary>
        private void filePathXmlSchema_FilePathChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;
            _Options.XmlSchemaFilePath = filePathXmlSchema.FilePath;
            if (string.IsNullOrWhiteSpace(_Options.XmlSchemaFilePath.UncPath))
                return;
            _XmlLayout.XmlSchemaRootElementName = null;
            _SchemaDirty = true;
            RefreshView();
        }

        /// <summary>
        /// Both radio buttons fire on a switch; only the checked one sets the option, but either
        /// one marks the schema dirty. Choosing the schema file also clears the stored root element
        /// name.
        /// </summary>
        private void radioButtonReadFromSchemaFile_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;
            if (radioButtonReadFromSchemaFile.IsChecked.GetValueOrDefault()) _Options.SchemaOption = SchemaOption.ReadFromSchemaFile;
            _XmlLayout.XmlSchemaRootElementName = null;
            _SchemaDirty = true;
            SetControlState();
        }

        /// <summary>
        /// Unlike the schema file handler, this keeps the stored root element name.
        /// </summary>
        private void radioButtonGenerateFromSource_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;
            if (radioButtonGenerateFromSource.IsChecked.GetValueOrDefault()) _Options.SchemaOption = SchemaOption.GenerateFromSource;
            _SchemaDirty = true;
            SetControlState();
        }

        /// <summary>
        /// Checked maps to attributes, while unchecked or indeterminate maps to elements.
        /// </summary>
        private void checkBoxFieldAsAttribute_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;
            _Options.FieldToXmlConversion = checkBoxFieldAsAttribute.IsChecked.GetValueOrDefault()
                ? FieldToXmlConversion.ConvertFieldToAttributes : _Options.FieldToXmlConversion = FieldToXmlConversion.ConvertFieldsToElements;
        }

        private void checkBoxPrettyPrint_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;
            _Options.PrettyPrint = checkBoxPrettyPrint.IsChecked.GetValueOrDefault();
        }

        private void checkBoxOmitDeclaration_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;
            _Options.OmitXMLDeclaration = checkBoxOmitDeclaration.IsChecked.GetValueOrDefault();
        }

        private void CheckBoxOmitRoot_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            _Options.OmitRoot = checkBoxOmitRoot.IsChecked.GetValueOrDefault();
        }

        /// <summary>
        /// Compares names case-insensitively, so changing utf-8 to UTF-8 leaves the stored name
        /// unchanged.
        /// </summary>
        private void comboBoxEncoding_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;
            if (string.Compare(_Options.Encoding, comboBoxEncoding.SelectedEncodingName, true) != 0)
                _Options.Encoding = comboBoxEncoding.SelectedEncodingName;
        }

        /// <summary>
        /// Records the chosen meta object as the layout's top rule; an empty selection or one that
        /// is not an IMetaObject stores null.
        /// </summary>
        private void comboBoxRootElement_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;
            _XmlLayout.TopRuleMeta = comboBoxRootElement.SelectedItem as IMetaObject;
            _SchemaDirty = true;
        }

        /// <summary>
        /// Marks the schema dirty so the next build regenerates it with the new root name.
        /// </summary>
        private void textBoxRootElement_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;
            _Options.RootElement = textBoxRootElement.Text;
            _SchemaDirty = true;
        }

        /// <summary>
        /// Marks the schema dirty so the next build regenerates it with the new object element
        /// name.
        /// </summary>
        private void textBoxObjectName_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;
            _Options.ObjectElement = textBoxObjectName.Text;
            _SchemaDirty = true;
        }

        /// <summary>
        /// Asks for a path for an XML file; an empty result writes nothing.
        /// </summary>
        private void buttonCopySchemaToFile_Click(object sender, EventArgs e)
        {
            var filePath = Selmerel.BaseControls.GetFilePathUIWPF.GetFilePath(Window.GetWindow(this), new[] { FileType.Xml }, FileUsage.Read);
            if (string.IsNullOrEmpty(filePath))
                return;
            SaveSchemaToFile(filePath);
        }

        #endregion
    }
}
