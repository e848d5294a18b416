/*
 * Edits the vector database writer options of a dataflow item. The user either picks an existing
 * index, loaded from Server, or names one to create. They also choose one write action (upsert,
 * update or delete) and an insert mode: single insert, bulk insert with a batch size, or bulk
 * insert whose batch size is int.MaxValue. RefreshView pushes WriterOptions into the controls,
 * then loads the index list on a background task and reapplies the index options on the UI thread
 * so the pick list can select the stored name. Control handlers write changes straight back into
 * WriterOptions, and _ModifiedByRefresh stops the radio handlers from reacting to toggles made by
 * the code itself.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using System.Threading.Tasks;
using RadioButton = System.Windows.Controls.RadioButton;
using TextBox = System.Windows.Controls.TextBox;
using Selmerel.Transfer;

using ComboBox = System.Windows.Controls.ComboBox;

namespace Selmerel.BaseControls
{
    /// <summary>
    /// Interaction logic for VectorDbIndexConfigurationControlWPF.xaml
    /// </summary>
    public partial class VectorDbIndexConfigurationControlWPF : BaseDataFlowItemEditorControlWPF
    {
        public IHasVectorDbWriterOptions currentInstance
        {
            // Unlike a cast, `as` yields null when Action does not implement the interface. The
            // result is cached after the first non-null read.
            get => _currentInstance ??= Action as IHasVectorDbWriterOptions;
            set
            {
                _currentInstance = value;
                RefreshView();
            }
        }

        /// <summary>
        /// When false, FillIndices skips the server call and the pick list keeps its items.
        /// </summary>
        public bool IsVectorDBConfigured
        {
            get;
            set;
        } = true;

        private IHasVectorDbWriterOptions _currentInstance;

        /// <summary>
        /// Holds the index name captured at the last RefreshView.
        /// </summary>
        public string PreviousIndex = string.Empty;

        public VectorDbIndexConfigurationControlWPF()
        {
            InitializeComponent();
            comboBoxPickIndex.SelectionChanged += ComboBoxPickIndex_SelectedIndexChanged;
            textBoxCreateIndex.TextChanged += TextBoxCreateIndex_TextChanged;
            radioButtonPickIndex.Checked += RadioButtonPickIndex_CheckedChanged;
            radioButtonCreateIndex.Checked += RadioButtonCreateIndex_CheckedChanged;
            checkBoxUpsert.Checked += CheckBoxUpsert_CheckedChanged;
            checkBoxUpdate.Checked += CheckBoxUpdate_CheckedChanged;
            checkBoxDelete.Checked += CheckBoxDelete_CheckedChanged;
            radioButtonBulkInsert.Checked += RadioButtonBulkInsert_CheckedChanged;
            radioButtonBulkInsertSingle.Checked += RadioButtonBulkInsertSingle_CheckedChanged;
            radioButtonSingleInsert.Checked += RadioButtonSingleInsert_CheckedChanged;
            numericUpDownBatchSize.ValueChanged += NumericUpDownBatchSize_ValueChanged;
        }

        public bool CanMoveNext()
        {
            // The only gate is that an index name has been chosen or typed.
            if (!IsIndexSelected())
            {
                return false;
            }

            var metaObject = new MetaObject(Action.Name);

            metaObject.Elements.Add(new MetaElement("Id", DataType.String));

            return true;
        }

        public bool SetModernUi
        {
            set { }
        }

        private void NumericUpDownBatchSize_ValueChanged(object sender, EventArgs e)
        {
            // Values below 1 are ignored, so the stored batch size keeps its previous value.
            if (numericUpDownBatchSize.Value < 1)
            {
                return;
            }

            WriterOptions.BulkInsertBatchSize = (int)numericUpDownBatchSize.Value.Value;
        }

        private void RadioButtonSingleInsert_CheckedChanged(object sender, EventArgs e)
        {
            // These handlers are attached to Checked only, so they run when their own button
            // becomes checked. They clear the other two insert buttons by hand and set the
            // matching mode.
            if (_ModifiedByRefresh)
            {
                return;
            }

            if (!radioButtonSingleInsert.IsChecked!.Value)
            {
                return;
            }

            radioButtonBulkInsert.IsChecked = radioButtonBulkInsertSingle.IsChecked = false;
            WriterOptions.InsertOptions = InsertOptions.SingleInsert;
            SetVisibilityBatchSize();
        }

        private void RadioButtonBulkInsertSingle_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            if (!radioButtonBulkInsertSingle.IsChecked!.Value)
            {
                return;
            }

            radioButtonBulkInsert.IsChecked = radioButtonSingleInsert.IsChecked = false;
            WriterOptions.InsertOptions = InsertOptions.BulkInsert;
            // int.MaxValue is the marker RefreshView uses to tell this mode apart from ordinary
            // bulk insert.
            WriterOptions.BulkInsertBatchSize = int.MaxValue;
            SetVisibilityBatchSize();
        }

        private void RadioButtonBulkInsert_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            if (!radioButtonBulkInsert.IsChecked!.Value)
            {
                return;
            }

            radioButtonBulkInsertSingle.IsChecked = radioButtonSingleInsert.IsChecked = false;
            WriterOptions.InsertOptions = InsertOptions.BulkInsert;
            // Ordinary bulk insert starts from a batch size of 100, which the user can then change
            // with the numeric box.
            WriterOptions.BulkInsertBatchSize = 100;
            SetVisibilityBatchSize();
        }

        private void TextBoxCreateIndex_TextChanged(object sender, EventArgs e)
        {
            if (CurrentInstance is null)
            {
                return;
            }

            // A typed name goes into both VectorDbInfo.IndexName and VectorDbIndex.Name, and the
            // index object is created first if it is absent.
            currentInstance.WriterOptions.VectorDbInfo.IndexName = textBoxCreateIndex.Text;
            var writerOptions = currentInstance.WriterOptions;

            writerOptions.VectorDbIndex ??= new VectorDbIndex();
            currentInstance.WriterOptions.VectorDbIndex.Name = textBoxCreateIndex.Text;
        }

        public bool IsIndexSelected()
        {
            if (string.IsNullOrEmpty(currentInstance.WriterOptions.VectorDbInfo.IndexName))
            {
                InfoBoxWPF.ShowMessage(Localizable.Messages.PleaseSelectAnIndex.Text);
                return false;
            }

            return true;
        }

        /// <summary>
        /// For example, an index dimension of 1536 with a model dimension of 768 shows the mismatch
        /// message, with the model value first, and returns false.
        /// </summary>
        public bool AreDimensionsSame()
        {
            var dbDimension = currentInstance.WriterOptions.VectorDbIndex.Dimension;
            var embeddingModelDimension = currentInstance.WriterOptions.VectorEmbdInfo.EmbeddingModelDimension;

            if (dbDimension == embeddingModelDimension)
            {
                return true;
            }

            InfoBoxWPF.ShowMessage(string.Format(Localizable.Messages.EmbeddingModelDimensionAndVectorDbIndexDimensionDoesNotMatch.Text, embeddingModelDimension, dbDimension));
            return false;
        }

        public bool IsWriteActionsSelected()
        {
            if (checkBoxUpsert.IsChecked!.Value || checkBoxUpdate.IsChecked!.Value || checkBoxDelete.IsChecked!.Value)
            {
                return true;
            }

            InfoBoxWPF.ShowMessage(Localizable.Messages.PleaseSelectAWriteAction.Text);
            return false;
        }

        /// <summary>
        /// The three write-action check boxes behave like a radio group. Checking one sets
        /// WriteStrategyAction and clears the other two. Unchecking leaves the action unchanged
        /// because only Checked is handled.
        /// </summary>
        private void CheckBoxDelete_CheckedChanged(object sender, EventArgs e)
        {
            if (!checkBoxDelete.IsChecked!.Value)
            {
                return;
            }

            WriterOptions.WriteStrategyAction = WriteStrategyAction.Delete;
            checkBoxUpdate.IsChecked = checkBoxUpsert.IsChecked = false;
        }

        private void CheckBoxUpdate_CheckedChanged(object sender, EventArgs e)
        {
            if (!checkBoxUpdate.IsChecked!.Value)
            {
                return;
            }

            WriterOptions.WriteStrategyAction = WriteStrategyAction.Update;
            checkBoxUpsert.IsChecked = checkBoxDelete.IsChecked = false;
        }

        private void CheckBoxUpsert_CheckedChanged(object sender, EventArgs e)
        {
            if (!checkBoxUpsert.IsChecked!.Value)
            {
                return;
            }

            WriterOptions.WriteStrategyAction = WriteStrategyAction.Upsert;
            checkBoxUpdate.IsChecked = checkBoxDelete.IsChecked = false;
        }

        private void RadioButtonCreateIndex_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // The flag is raised while the other button is cleared, so that button's handler
            // returns early. SetIndexOptions then applies the new mode once.
            _ModifiedByRefresh = true;
            radioButtonPickIndex.IsChecked = false;
            SetIndexOptions();
            _ModifiedByRefresh = false;
        }

        private void RadioButtonPickIndex_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            _ModifiedByRefresh = true;
            radioButtonCreateIndex.IsChecked = false;
            SetIndexOptions();
            _ModifiedByRefresh = false;
        }

        private VectorDbWriterOptions WriterOptions => currentInstance.WriterOptions;

        public void SetVisibilityBatchSize()
        {
            // The batch box is visible only for ordinary bulk insert, and its value is reloaded
            // from the options.
            numericUpDownBatchSize.Visibility = radioButtonBulkInsert.IsChecked.GetValueOrDefault() ? Visibility.Visible : Visibility.Hidden;
            numericUpDownBatchSize.Value = WriterOptions.BulkInsertBatchSize;
        }

        /// <summary>
        /// Runs on the background task started by RefreshView; any exception is reported in an
        /// error box instead of escaping the task.
        /// </summary>
        public void FillIndices()
        {
            try
            {
                if (!IsVectorDBConfigured)
                {
                    return;
                }

                var indices = Server?.GetIndices(WriterOptions.VectorDbInfo);
                UpdateItems(indices);
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e, e.Message);
            }
        }

        private void UpdateItems(List<string> indices)
        {
            // When InvokeRequired is set, the call is re-posted through Dispatcher.Invoke and the
            // list is rebuilt on the dispatcher's thread.
            if (InvokeRequired)
            {
                Dispatcher.Invoke(() => UpdateItems(indices));
                return;
            }

            comboBoxPickIndex.Items.Clear();

            foreach (var index in indices)
            {
                comboBoxPickIndex.Items.Add(index);
            }
        }

        private void ComboBoxPickIndex_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The index is -1 when the selection is cleared, for example by Items.Clear or by
            // SetIndexOptions assigning null.
            if (comboBoxPickIndex.SelectedIndex == -1)
            {
                return;
            }

            currentInstance.WriterOptions.VectorDbInfo.IndexName = comboBoxPickIndex.SelectedItem.ToString();
            SetVectorIndexProperties();
        }

        private void SetVectorIndexProperties()
        {
            // Fetches the index description from the server and copies its SiteUrl into the
            // connection's authentication.
            WriterOptions.VectorDbIndex = Server?.DescribeIndex(WriterOptions.VectorDbInfo);
            WriterOptions.VectorDbInfo.VectorDbAuthentication.SiteUrl = WriterOptions.VectorDbIndex.SiteUrl;
        }

        private void SetIndexOptions()
        {
            var writerOptions = WriterOptions;
            // Create mode enables the name box and disables the pick list and write actions; pick
            // mode does the reverse. CreateOrReplaceIndex follows the create button.
            textBoxCreateIndex.IsEnabled = writerOptions.CreateOrReplaceIndex = radioButtonCreateIndex.IsChecked.Value;
            checkBoxUpsert.IsEnabled = checkBoxUpdate.IsEnabled = checkBoxDelete.IsEnabled = comboBoxPickIndex.IsEnabled = !radioButtonCreateIndex.IsChecked.Value;
            // The name is read before the text box is reset, because setting Text raises
            // TextChanged, whose handler writes the box's text back into IndexName.
            var indexName = writerOptions.VectorDbInfo?.IndexName;
            // For example, with IndexName "docs", create mode puts "docs" in the box and clears
            // the pick list selection, while pick mode empties the box and selects "docs" only if
            // the list already contains it.
            textBoxCreateIndex.Text = radioButtonCreateIndex.IsChecked.Value && !string.IsNullOrEmpty(indexName) ? indexName : string.Empty;
            comboBoxPickIndex.SelectedItem = radioButtonPickIndex.IsChecked.Value && !string.IsNullOrEmpty(indexName) ? indexName : null;

            if (radioButtonCreateIndex.IsChecked.Value)
            {
                WriterOptions.VectorDbIndex ??= new VectorDbIndex();
                // A new index takes its dimension from the embedding model and stores it in both
                // the index and VectorDimension.
                WriterOptions.VectorDbIndex.Dimension = WriterOptions.VectorDimension = WriterOptions.VectorEmbdInfo.EmbeddingModelDimension;
            }
        }

        protected override void RefreshView()
        {
            base.RefreshView();
            checkBoxUpsert.IsChecked = WriterOptions.WriteStrategyAction == WriteStrategyAction.Upsert;
            checkBoxUpdate.IsChecked = WriterOptions.WriteStrategyAction == WriteStrategyAction.Update;
            checkBoxDelete.IsChecked = WriterOptions.WriteStrategyAction == WriteStrategyAction.Delete;
            numericUpDownBatchSize.Value = WriterOptions.BulkInsertBatchSize;
            // Bulk insert with a batch size of 500 checks the ordinary bulk button, while
            // int.MaxValue checks the bulk-single button.
            radioButtonBulkInsert.IsChecked = WriterOptions.InsertOptions == InsertOptions.BulkInsert && WriterOptions.BulkInsertBatchSize != int.MaxValue;
            radioButtonBulkInsertSingle.IsChecked = WriterOptions.InsertOptions == InsertOptions.BulkInsert && WriterOptions.BulkInsertBatchSize == int.MaxValue;
            radioButtonSingleInsert.IsChecked = WriterOptions.InsertOptions == InsertOptions.SingleInsert;
            radioButtonCreateIndex.IsChecked = WriterOptions.CreateOrReplaceIndex;
            radioButtonPickIndex.IsChecked = !WriterOptions.CreateOrReplaceIndex;
            PreviousIndex = WriterOptions.VectorDbInfo.IndexName;
            SetVisibilityBatchSize();
            SetIndexOptions();

            // The index load runs without being awaited. SetIndexOptions is rerun on the UI thread
            // afterwards, because the pick list can select the stored name only once the fetched
            // names are in it.
            _ = Task.Run(() =>
            {
                FillIndices();
                Dispatcher.Invoke(SetIndexOptions);
            });
        }
    }
}
