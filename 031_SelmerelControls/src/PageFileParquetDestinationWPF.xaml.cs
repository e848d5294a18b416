/*
 * Editor page for a Parquet file destination that maps the action's ParquetLayout.WriterOptions
 * onto the page's controls. RefreshView fills the controls from the options while
 * PageFileParquet._ChangingProgrammatically is true. Each change handler writes one control's
 * value back into WriterOptions and returns early while that flag is set, so loading the page does
 * not echo values back. DesignerContext is forwarded to the nested PageFileParquet, and the file
 * control is switched to write usage in the constructor.
 */
using System;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Parquet;

namespace Selmerel.Controls
{
    public partial class PageFileParquetDestinationWPF : BaseDataFlowItemFileEditorControlWPF
    {
        /// <summary>
        /// Delegates to the nested file control, which the constructor sets to FileUsage.Write.
        /// </summary>
        public override Core.FileUsage FileUsage => PageFileParquet.pageFileControl.FileUsage;

        public override DesignerContext DesignerContext
        {
            get => base.DesignerContext;
            set
            {
                base.DesignerContext = value;
                // Forwarded so the nested page works against the same designer context as this
                // page.
                PageFileParquet.DesignerContext = value;
            }
        }

        public PageFileParquetDestinationWPF()
        {
            InitializeComponent();
            PageFileParquet.pageFileControl.FileUsage = FileUsage.Write;
            // Only None, Gzip and Snappy are offered in the compression combo box.
            InitComboBox();
        }

        /// <summary>
        /// Action must be a DataflowItemDataDestinationParquet; every options accessor below goes
        /// through this cast.
        /// </summary>
        private DataflowItemDataDestinationParquet ItemData => (DataflowItemDataDestinationParquet) Action;

        /// <summary>
        /// Copies the spinner value into RowGroupSize, truncating toward zero (1000.9 becomes
        /// 1000); the value is asserted non-null.
        /// </summary>
        private void RowGroupNumericUpDown_ValueChanged(object? sender, EventArgs e)
        {
            if (PageFileParquet._ChangingProgrammatically)
            {
                return;
            }

            ((ParquetLayout)ItemData.Layout).WriterOptions.RowGroupSize = (int)(((double)rowGroupNumericUpDown.Value!));
        }
        
        /// <summary>
        /// The page's file path is stored in the writer options rather than on the page.
        /// </summary>
        public override FilePath FilePath
        {
            get => ((ParquetLayout)ItemData.Layout).WriterOptions.FilePathResolved;
            set => ((ParquetLayout)ItemData.Layout).WriterOptions.FilePathResolved = value;
        }

        public CompressionMethod CompressionMethod
        {
            get => ((ParquetLayout)ItemData.Layout).WriterOptions.CompressionMethod;
            set => ((ParquetLayout)ItemData.Layout).WriterOptions.CompressionMethod = value;
        }

        private void InitComboBox()
        {
            comboBoxCompressionMethod.Items.Add(Parquet.CompressionMethod.None);
            comboBoxCompressionMethod.Items.Add(Parquet.CompressionMethod.Gzip);
            comboBoxCompressionMethod.Items.Add(Parquet.CompressionMethod.Snappy);
        }

        protected override void RefreshView()
        {

            // Set before base.RefreshView so change events raised while controls are filled are
            // ignored by the handlers; cleared at the end.
            PageFileParquet._ChangingProgrammatically = true;
            base.RefreshView();

            var parquetLayout = (ParquetLayout) ItemData.Layout;

            // An empty UNC path is replaced with the file control's default destination file name
            // before it is shown.
            if (string.IsNullOrEmpty(parquetLayout.WriterOptions.FilePathResolved.UncPath))
            {
                parquetLayout.WriterOptions.FilePathResolved.SetPath(PageFileParquet.pageFileControl.GetDefaultDestinationFileName(), true);
            }
            PageFileParquet.pageFileControl.SetControlFilePath(parquetLayout.WriterOptions.FilePathResolved);

            CompressionMethod = ((ParquetLayout)ItemData.Layout).WriterOptions.CompressionMethod;
            // Setting the selection raises the combo handler, which the flag makes return
            // immediately.
            comboBoxCompressionMethod.SelectedItem = CompressionMethod;
            checkBoxAppend.IsChecked = parquetLayout.WriterOptions.Append;
            checkBoxNumericNull.IsChecked = parquetLayout.WriterOptions.WriteNullNumericValuesAsZeros;
            rowGroupNumericUpDown.Value = parquetLayout.WriterOptions.RowGroupSize;
            checkBoxBooleanNull.IsChecked = parquetLayout.WriterOptions.WriteNullBooleanAsFalse;
            PageFileParquet._ChangingProgrammatically = false;

        }

        protected override void LocalizeStrings()
        {
            // Base strings are applied first, then this page's option labels.
            base.LocalizeStrings();
            groupBoxOptions.Header = Localizable.Controls.WizardPageFileParquetDestination_groupBoxOptions;
            checkBoxAppend.Content = Localizable.Controls.WizardPageFileParquetDestination_checkBoxAppend_Text;
            labelCompression.Content = Localizable.Controls.WizardPageFileParquetDestination_labelCompression;
            checkBoxNumericNull.Content = Localizable.Controls.WizardPageFileParquetDestination_checkBoxNumericNull_Text;
            checkBoxBooleanNull.Content = Localizable.Controls.WizardPageFileParquetDestination_checkBoxNumericBool_Text;
            labelRowGroup.Content = Localizable.Controls.WizardPageFileParquetDestination_RowGroupSize_Text;
        }

        private void ComboBoxCompressionMethod_SelectedIndexChanged(object? sender, EventArgs e)
        {
            if (PageFileParquet._ChangingProgrammatically)
            {
                return;
            }
            // Writes through the CompressionMethod property into WriterOptions.
            CompressionMethod = (Parquet.CompressionMethod)comboBoxCompressionMethod.SelectedItem;
        }

        /// <summary>
        /// Handles the append check box.
        /// </summary>
        private void CheckBox1_CheckedChanged(object? sender, EventArgs e)
        {
            if (PageFileParquet._ChangingProgrammatically)
            {
                return;
            }

            ((ParquetLayout)ItemData.Layout).WriterOptions.Append = checkBoxAppend.IsChecked.Value;
        }

        /// <summary>
        /// Stores whether null numeric values are written as zeros.
        /// </summary>
        private void checkBoxNumericNull_CheckedChanged(object sender, EventArgs e)
        {
            if (PageFileParquet._ChangingProgrammatically)
            {
                return;
            }
            ((ParquetLayout)ItemData.Layout).WriterOptions.WriteNullNumericValuesAsZeros = checkBoxNumericNull.IsChecked.Value;
        }
        /// <summary>
        /// Stores whether null booleans are written as false.
        /// </summary>
        private void checkBoxBooleanNull_CheckedChanged(object sender, EventArgs e)
        {
            if (PageFileParquet._ChangingProgrammatically)
            {
                return;
            }
            ((ParquetLayout)ItemData.Layout).WriterOptions.WriteNullBooleanAsFalse = checkBoxBooleanNull.IsChecked.Value;
        }
    }
}
