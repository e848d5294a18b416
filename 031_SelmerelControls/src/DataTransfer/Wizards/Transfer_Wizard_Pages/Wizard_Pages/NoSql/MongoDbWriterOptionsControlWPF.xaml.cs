using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Transfer;
using static Selmerel.NoSql.MongoDbEnums;

namespace Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.NoSql
{
    /// <summary>
    /// Edits the insert settings of a MongoDbWriterOptions; every change is written straight back.
    /// </summary>
    public partial class MongoDbWriterOptionsControlWPF : UserControl
    {
        private MongoDbWriterOptions _Options;
        private bool _Refreshing;

        public MongoDbWriterOptionsControlWPF()
        {
            InitializeComponent();
        }

        public MongoDbWriterOptions Options
        {
            get => _Options;
            set
            {
                _Options = value;
                if (value != null)
                    RefreshView();
            }
        }

        private void RefreshView()
        {
            _Refreshing = true;
            comboBoxInsertOptions.ItemsSource = Enum.GetValues(_Options.InsertOptions.GetType());
            comboBoxInsertOptions.SelectedItem = _Options.InsertOptions;
            comboBoxBulkInsertType.ItemsSource = Enum.GetValues(_Options.BulkInsertType.GetType());
            comboBoxBulkInsertType.SelectedItem = _Options.BulkInsertType;
            comboBoxWriteConcern.ItemsSource = Enum.GetValues(_Options.WriteConcern.GetType());
            comboBoxWriteConcern.SelectedItem = _Options.WriteConcern;
            textBoxBatchSize.Text = _Options.BulkInsertBatchSize.ToString();
            checkBoxCommitJournal.IsChecked = _Options.CommitJournal;
            _Refreshing = false;
        }

        private void Option_Changed(object sender, RoutedEventArgs e)
        {
            if (_Refreshing || _Options == null)
                return;

            if (comboBoxInsertOptions.SelectedItem is InsertOptions insertOptions)
                _Options.InsertOptions = insertOptions;
            if (comboBoxBulkInsertType.SelectedItem is BulkInsertType bulkInsertType)
                _Options.BulkInsertType = bulkInsertType;
            if (comboBoxWriteConcern.SelectedItem is WriteConcern writeConcern)
                _Options.WriteConcern = writeConcern;
            // A text that is not a number leaves the stored batch size as it was.
            if (int.TryParse(textBoxBatchSize.Text, out var batchSize))
                _Options.BulkInsertBatchSize = batchSize;
            _Options.CommitJournal = checkBoxCommitJournal.IsChecked.GetValueOrDefault();
        }
    }
}
