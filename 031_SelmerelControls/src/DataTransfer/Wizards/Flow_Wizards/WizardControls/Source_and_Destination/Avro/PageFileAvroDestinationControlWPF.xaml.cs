/*
 * Code-behind for the Avro destination wizard page: it binds the embedded Avro file picker to the
 * destination item's writer options and adds a compression-method choice. The constructor puts the
 * picker in write mode, hooks the combo box and fills it with four Avro codec names. RefreshView
 * fills in a default destination file name when the resolved path is empty, pushes that path and
 * the action into the picker, then selects the stored codec. The ChangingProgrammatically flag
 * keeps the selection handler from writing back while RefreshView sets the combo box.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.WizardControls.Source_and_Destination.Avro
{
    public partial class PageFileAvroDestinationControlWPF
    {
        /// <summary>
        /// Set only for the duration of RefreshView, so that selecting the stored codec in the
        /// combo box does not make the handler write the value back into the writer options.
        /// </summary>
        private bool ChangingProgrammatically = false;

        public override DesignerContext DesignerContext
        {
            get => base.DesignerContext;
            set
            {
                base.DesignerContext = value;
                // Forwarded to the embedded Avro picker as well, so the page and the picker share
                // one designer context.
                this.pageFileAvro.DesignerContext = value;
            }
        }

        public PageFileAvroDestinationControlWPF()
        {
            InitializeComponent();
            pageFileAvro.pageFileControl.FileUsage = FileUsage.Write;
            comboBoxCompressionMethod.SelectionChanged += new SelectionChangedEventHandler(this.ComboBoxCompressionMethod_SelectedIndexChanged);
            InitComboBox();
        }

        public override FilePath FilePath
        {
            // Both accessors cast twice: ItemData casts Action to DataflowItemDataDestinationAvro,
            // then the layout's writer options are cast to AvroWriterOptions; either wrong type
            // throws InvalidCastException.
            get => ((AvroWriterOptions)ItemData.Layout.WriterOptions).FilePathResolved;
            set => ((AvroWriterOptions)ItemData.Layout.WriterOptions).FilePathResolved = value;
        }

        public override FileUsage FileUsage => this.pageFileAvro.pageFileControl.FileUsage;

        private DataflowItemDataDestinationAvro ItemData =>
            (DataflowItemDataDestinationAvro)Action;

        public string DefaultExtension
        {
            get => pageFileAvro.pageFileControl.DefaultExtension;
            set => pageFileAvro.pageFileControl.DefaultExtension = value;
        }

        private void InitComboBox()
        {
            // Items are the Proper() forms of the codec type names, and RefreshView selects using
            // the same Proper() conversion of the stored value so the two can match.
            comboBoxCompressionMethod.Items.Add(global::Avro.File.Codec.Type.Null.ToString().Proper());
            comboBoxCompressionMethod.Items.Add(global::Avro.File.Codec.Type.Deflate.ToString().Proper());
            comboBoxCompressionMethod.Items.Add(global::Avro.File.Codec.Type.Snappy.ToString().Proper());
            comboBoxCompressionMethod.Items.Add(global::Avro.File.Codec.Type.Zstandard.ToString().Proper());
        }

        protected override void RefreshView()
        {
            ChangingProgrammatically = true;

            var currentInstance = (AvroLayout)ItemData.Layout;
            // The null-conditional guards only WriterOptions; when the destination has no path
            // yet, the picker's default destination file name is stored so the page opens with a
            // suggested target.
            if (string.IsNullOrEmpty(currentInstance.WriterOptions?.FilePathResolved.UncPath))
            {
                currentInstance.WriterOptions?.FilePathResolved.SetPath(
                    pageFileAvro.pageFileControl.GetDefaultDestinationFileName(), true);
            }

            // The path is pushed after the default above has been applied, so the picker shows it.
            pageFileAvro.pageFileControl.SetControlFilePath(FilePath);
            pageFileAvro.pageFileControl.Action = Action;

            // Reading and then assigning through the property stores the value lowercased; for
            // example a stored "Deflate" is written back as "deflate" before the combo box is
            // selected.
            CompressionMethod = ((AvroWriterOptions)ItemData.Layout.WriterOptions).CompressionMethod;
            comboBoxCompressionMethod.SelectedItem = CompressionMethod.Proper();

            ChangingProgrammatically = false;
        }

        public string CompressionMethod
        {
            get => ((AvroWriterOptions)ItemData.Layout.WriterOptions).CompressionMethod;
            // The setter lowercases; a null value stays null because of the null-conditional call.
            set => ((AvroWriterOptions)ItemData.Layout.WriterOptions).CompressionMethod = value?.ToLower();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            groupBoxOptions.Header = Selmerel.Localization.Localizable.Controls.FormUserOptions_Text;
            labelCompression.Content = Selmerel.Localization.Localizable.Controls.WizardPageFileAvroDestination_labelCompression;
        }

        private void ComboBoxCompressionMethod_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (ChangingProgrammatically)
                return;

            // SelectedItem is read with 'as', so a null or non-string item stores null as the
            // compression method.
            CompressionMethod = comboBoxCompressionMethod.SelectedItem as string;
        }
    }
}
