/*
 * Edits a NoSQL shared connection item. The provider combo lists the NoSqlProviderType
 * descriptions except VectorDb; picking one replaces the item's DbInfo with a fresh NoSQL
 * DatabaseInfo. RefreshView selects the matching provider and swaps in a provider-specific control
 * bound to the same DbInfo. A recently-used combo, filled from the user's MRU list, can replace
 * DbInfo as a whole, and _Suspended stops the handlers while the code itself changes the combos.
 */
using System.Linq;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using System.Windows.Controls;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for NoSqlConnectionControlWPF.xaml
    /// </summary>
    public partial class NoSqlConnectionControlWPF : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// Key of the user's recently-used list that FillRecentCombo reads.
        /// </summary>
        public static string NoSqlMru = "NoSqlMru";

        /// <summary>
        /// The provider control currently shown, replaced by AddProviderControl on each refresh.
        /// </summary>
        public UserControl Control;
        private bool _Suspended;

        /// <summary>
        /// A direct cast, so reading this throws when Action is of any other type.
        /// </summary>
        public DataFlowItemNoSqlSharedConnection SharedConnectionItemData => 
            (DataFlowItemNoSqlSharedConnection)Action;

        public NoSqlConnectionControlWPF()
        {
            InitializeComponent();
            FillCombos();
            comboBoxProvider.SelectionChanged += EnumComboBoxProvider_SelectedIndexChanged;
            comboBoxRecentlyUsed.SelectionChanged += comboBoxRecentlyUsed_SelectedIndexChanged;
        }

        private void comboBoxRecentlyUsed_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (_Suspended)
                return;

            // Find the database info based on the selected name in mru.
            var selectedValueText = comboBoxRecentlyUsed.SelectedItem?.GetType()?.GetProperty("Value")?.GetValue(comboBoxRecentlyUsed.SelectedItem, null);
            // Items are anonymous objects built in FillRecentCombo, hence the reflection read of
            // Value; anything that is not a DatabaseInfo is ignored.
            var dbInfo = selectedValueText as DatabaseInfo;
            if (dbInfo != null)
            {
                // Replaces the whole DbInfo, then the refresh rebuilds the provider control for
                // it.
                SharedConnectionItemData.DbInfo = dbInfo;
                RefreshView();
            }
        }

        protected override void OnInitialized(System.EventArgs e)
        {
            base.OnInitialized(e);
            FillRecentCombo();
        }

        private void FillRecentCombo()
        {
            _Suspended = true;
            comboBoxRecentlyUsed.Items.Clear();
            foreach (MruItem item in JaldaLinContext.UserContext.GetListForDisplay(NoSqlMru))
            {
                try
                {
                    // Deserialize DatabaseInfo from the description text
                    var dbInfo = (DatabaseInfo)XmlConverter.XmlToClassObject(item.Description, typeof(DatabaseInfo));
                    // Each entry pairs the deserialized info with its display name; the member
                    // paths below show Text and yield Value.
                    comboBoxRecentlyUsed.Items.Add(new { Value = dbInfo, Text = item.Name });
                }
                catch
                {
                    // Ignore any items that cannot be deserialized.
                }
            }
            comboBoxRecentlyUsed.DisplayMemberPath = "Text";
            comboBoxRecentlyUsed.SelectedValuePath = "Value";
            _Suspended = false;
        }

        protected override void RefreshView()
        {
            try
            {
                // Without suspension, setting SelectedItem would run the provider handler, which
                // would replace DbInfo with an empty one and lose its settings.
                _Suspended = true;
                comboBoxProvider.SelectedItem = EnumProcessor.GetDescription(typeof(NoSqlProviderType), SharedConnectionItemData.DbInfo.NoSqlProvider);
                RefreshProviderControls();
            }
            finally
            {
                _Suspended = false;
            }
        }

        private void FillCombos()
        {
            comboBoxProvider.Items.Clear();
            // Leave out VectorDb, which is not supported here.
            var noSqlProviders = EnumProcessor.GetDescriptions(typeof(NoSqlProviderType))
                .Where(item => item != EnumProcessor.GetDescription(NoSqlProviderType.VectorDb)).ToArray();
            foreach (var provider in noSqlProviders)
            {
                comboBoxProvider.Items.Add(provider);
            }
        }

        private void EnumComboBoxProvider_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (_Suspended)
                return;

            var providerDescription = comboBoxProvider.SelectedItem.ToString();
            var provider = EnumProcessor.GetValueForDescription(typeof(NoSqlProviderType), providerDescription);
            // An unknown description leaves DbInfo unchanged, but the view is still refreshed.
            if (provider != null)
            {
                // Switching provider starts from a new DatabaseInfo, so every earlier setting is
                // discarded.
                SharedConnectionItemData.DbInfo = new DatabaseInfo();
                SharedConnectionItemData.DbInfo.IsNoSql = true;
                SharedConnectionItemData.DbInfo.NoSqlProvider = (NoSqlProviderType)provider;
            }

            RefreshView();
        }

        private void RefreshProviderControls()
        {
            // VectorDb, and any value without a case, leaves the previous provider control in
            // place.
            switch (SharedConnectionItemData.DbInfo.NoSqlProvider)
            {
                case NoSqlProviderType.MongoDb:
                    AddProviderControl(new MongoDbConnectionControlWPF { DbInfo = SharedConnectionItemData.DbInfo });
                    break;

                case NoSqlProviderType.Cassandra:
                    AddProviderControl(new CassandraConnectionControlWPF { DbInfo = SharedConnectionItemData.DbInfo });
                    break;

                case NoSqlProviderType.DynamoDb:
                    AddProviderControl(new DynamoDbConnectionControlWPF { DbInfo = SharedConnectionItemData.DbInfo });
                    break;

                case NoSqlProviderType.VectorDb:
                    break;
            }
        }

        private void AddProviderControl(UserControl control)
        {
            // Only one provider control is shown at a time, and each refresh builds a new one on
            // the same DbInfo object.
            panelProviderControl.Children.Clear();
            Control = control;
            panelProviderControl.Children.Add(control);
        }
    }
}
