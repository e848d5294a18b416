using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.NoSql
{
    /// <summary>
    /// Matching keys of the MongoDB writer; the picked names are kept in DbWriterOptions.KeyFields.
    /// </summary>
    public partial class MongoDbWriterControlWPF : BaseControl_WPF
    {
        public MongoDbWriterControlWPF()
        {
            InitializeComponent();
        }

        private DataflowItemDataDestinationMongoDb MongoDestination => CurrentInstance as DataflowItemDataDestinationMongoDb;

        protected override void RefreshView()
        {
            base.RefreshView();
            HandleVisibilityOfOptionsForNewTable();
        }

        /// <summary>
        /// A collection created by the writer holds no documents to match, so the keys are shown
        /// only when writing to an existing collection.
        /// </summary>
        public void HandleVisibilityOfOptionsForNewTable()
        {
            if (MongoDestination == null)
                return;

            if (MongoDestination.DbWriterOptions.CreateNewTable)
            {
                groupBoxMatchingKeys.Visibility = Visibility.Collapsed;
            }
            else
            {
                groupBoxMatchingKeys.Visibility = Visibility.Visible;
                RefreshKeys();
            }
        }

        public void RefreshKeys()
        {
            if (MongoDestination == null)
                return;

            multiSelectDropDownButtonForKeys.ItemsSource = MakeSettingFieldCollection(MongoDestination.Layout);
            // Clearing the selection first makes the control apply KeyFields again, even when the
            // same list instance is assigned.
            multiSelectDropDownButtonForKeys.SelectedItems = null;
            multiSelectDropDownButtonForKeys.SelectedItems = MongoDestination.DbWriterOptions.KeyFields;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            label1.Content = Localizable.Controls.DbWriterControl_label1_Text;
            multiSelectDropDownButtonForKeys.DefaultText = Localizable.Strings.NotSelected;
        }
    }
}
