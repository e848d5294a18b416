using System;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using BaseDataFlowItemFileEditorControlWPF = Selmerel.BaseControls.BaseDataFlowItemFileEditorControlWPF;

namespace Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.Source_and_Destination.Xml
{
    /// <summary>
    /// Source XML file page: the XML file and where its schema comes from, both kept on the
    /// layout's reader options.
    /// </summary>
    public partial class PageFileXmlSourceControlWPF : BaseDataFlowItemFileEditorControlWPF
    {
        /// <summary>
        /// Set when the file or the schema changes; the wizard page then rebuilds the layout meta.
        /// </summary>
        public bool _MetaNeedsRebuild;

        private bool _Refreshing;

        public PageFileXmlSourceControlWPF()
        {
            InitializeComponent();
            pageFileControl.FileTypes = new[] { FileType.Xml };
            pageFileControl.FileUsage = FileUsage.Read;
            schemaFileControl.FileTypes = new[] { FileType.Xsd };
            schemaFileControl.FileUsage = FileUsage.Read;
            comboBoxSchemaSource.ItemsSource = Enum.GetValues(typeof(SchemaSource));
            pageFileControl.FilePathChanged += PageFileControl_FilePathChanged;
            schemaFileControl.FilePathChanged += SchemaFileControl_FilePathChanged;
        }

        private XmlReaderOptions Options => ((Action as DataflowItemDataWithLayout)?.Layout as XmlLayout)?.ReaderOptions;

        /// <summary>
        /// The embedded file controls need the same context to resolve paths.
        /// </summary>
        public override DesignerContext DesignerContext
        {
            get => base.DesignerContext;
            set
            {
                base.DesignerContext = value;
                pageFileControl.DesignerContext = value;
                schemaFileControl.DesignerContext = value;
            }
        }

        public override FilePath FilePath
        {
            get => Options?.FilePathResolved;
            set => Options.FilePathResolved = value;
        }

        public override FileUsage FileUsage => FileUsage.Read;

        protected override void RefreshView()
        {
            base.RefreshView();
            if (Options == null)
                return;

            _Refreshing = true;
            pageFileControl.SetControlFilePath(Options.FilePathResolved);
            schemaFileControl.SetControlFilePath(Options.SchemaFilePathResolved);
            comboBoxSchemaSource.SelectedItem = Options.SchemaSource;
            schemaFileControl.IsEnabled = Options.SchemaSource == SchemaSource.FromFile;
            _Refreshing = false;
        }

        private void PageFileControl_FilePathChanged(object sender, EventArgs e)
        {
            if (_Refreshing || Options == null)
                return;

            Options.FilePathResolved = pageFileControl.FilePath;
            _MetaNeedsRebuild = true;
        }

        private void SchemaFileControl_FilePathChanged(object sender, EventArgs e)
        {
            if (_Refreshing || Options == null)
                return;

            Options.SchemaFilePathResolved = schemaFileControl.FilePath;
            _MetaNeedsRebuild = true;
        }

        private void ComboBoxSchemaSource_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_Refreshing || Options == null || comboBoxSchemaSource.SelectedItem is not SchemaSource schemaSource)
                return;

            Options.SchemaSource = schemaSource;
            schemaFileControl.IsEnabled = schemaSource == SchemaSource.FromFile;
            _MetaNeedsRebuild = true;
        }
    }
}
