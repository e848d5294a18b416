/*
 * A WPF editor panel that shows and edits the caching settings of the current Action, reading it
 * through three interface views that are null when Action lacks that interface. RefreshView copies
 * model values into the controls while _ModifiedByRefresh is true, so the change handlers, which
 * write control values back to the model, ignore the events those assignments raise. User edits
 * flow from the radio buttons, numeric boxes, check box, text box and combo boxes straight into
 * the model. A cache type change then re-runs group visibility and option refresh. Handlers are
 * attached in the constructor, removed on Unloaded and attached again on Loaded.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for EditorControlCachedLookupWPF.xaml
    /// </summary>
    public partial class EditorControlCachedLookupWPF
    {
        /// <summary>
        /// Handlers are attached here once, before the first Loaded; the Loaded handler detaches
        /// them and attaches them again, so the control ends up with a single set.
        /// </summary>
        public EditorControlCachedLookupWPF()
        {
            InitializeComponent();
            AttachEventHandlers();
            Unloaded += EditorControlCachedLookupWPF_Unloaded;
            Loaded += EditorControlCachedLookupWPF_Loaded;
        }

        /// <summary>
        /// Handlers are attached again when the control is loaded after an unload. Detaching
        /// first keeps them from being attached twice on the first load.
        /// </summary>
        private void EditorControlCachedLookupWPF_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            EditorControlCachedLookupWPF_Unloaded(sender, e);
            AttachEventHandlers();
        }

        /// <summary>
        /// Removing a delegate that is not subscribed does nothing, so this is harmless when called
        /// from the Loaded handler before anything was detached. Each commit-count handler is
        /// removed twice because AttachEventHandlers adds it twice, and one -= takes away one
        /// subscription.
        /// </summary>
        private void EditorControlCachedLookupWPF_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            radioButtonNoCaching.Checked -= radioButtonCachingTypeChanged_CheckedChanged;
            radioButtonStaticCaching.Checked -= radioButtonCachingTypeChanged_CheckedChanged;
            radioButtonDynamicCaching.Checked -= radioButtonCachingTypeChanged_CheckedChanged;
            radioButtonPersistentCaching.Checked -= radioButtonCachingTypeChanged_CheckedChanged;
            radioButtonCacheAfterFirstUseDynamic.Checked -= radioButtonCacheAfterLoading_CheckedChanged;
            radioButtonCacheAfterFirstUseStatic.Checked -= radioButtonCacheAfterLoading_CheckedChanged;
            radioButtonFillCacheAtStartStatic.Checked -= radioButtonLoadAllLookupValues_CheckedChanged;
            radioButtonFillCacheAtStartDynamic.Checked -= radioButtonLoadAllLookupValues_CheckedChanged;
            numericUpDownCacheCommitStatic.ValueChanged -= numericUpDownStaticCacheCommit_ValueChanged;
            numericUpDownCacheCommitDynamic.ValueChanged -= numericUpDownDynamicCacheCommit_ValueChanged;
            numericUpDownCacheCommitStatic.ValueChanged -= numericUpDownStaticCacheCommit_ValueChanged;
            numericUpDownCacheCommitDynamic.ValueChanged -= numericUpDownDynamicCacheCommit_ValueChanged;
            checkBoxRebuildPersistentCacheOnNextRun.Click -= checkBoxRebuildPersistentCacheOnNextRun_CheckedChanged;
            textBoxCacheFileName.TextChanged -= textBoxCacheFileName_TextChanged;
        }

        /// <summary>
        /// These properties cast Action with as on every read, so each yields null when Action does
        /// not implement that interface. EnabledAllowedOptions uses those nulls to decide which
        /// cache types can be picked.
        /// </summary>
        private ICachedLookup CachedLookup => Action as ICachedLookup;
        private IPersistedCachedLookup PersistedCachedLookup => Action as IPersistedCachedLookup;

        private IDynamicCachedLookup DynamicCachedLookup => Action as IDynamicCachedLookup;

        /// <summary>
        /// Both commit-count handlers are added twice, so one value change runs the handler twice.
        /// The second run writes the same count again.
        /// </summary>
        private void AttachEventHandlers()
        {
            radioButtonNoCaching.Checked += radioButtonCachingTypeChanged_CheckedChanged;
            radioButtonStaticCaching.Checked += radioButtonCachingTypeChanged_CheckedChanged;
            radioButtonDynamicCaching.Checked += radioButtonCachingTypeChanged_CheckedChanged;
            radioButtonPersistentCaching.Checked += radioButtonCachingTypeChanged_CheckedChanged;

            radioButtonCacheAfterFirstUseDynamic.Checked += radioButtonCacheAfterLoading_CheckedChanged;
            radioButtonCacheAfterFirstUseStatic.Checked += radioButtonCacheAfterLoading_CheckedChanged;
            radioButtonFillCacheAtStartStatic.Checked += radioButtonLoadAllLookupValues_CheckedChanged;
            radioButtonFillCacheAtStartDynamic.Checked += radioButtonLoadAllLookupValues_CheckedChanged;

            numericUpDownCacheCommitStatic.ValueChanged += numericUpDownStaticCacheCommit_ValueChanged;
            numericUpDownCacheCommitDynamic.ValueChanged += numericUpDownDynamicCacheCommit_ValueChanged;

            numericUpDownCacheCommitStatic.ValueChanged += numericUpDownStaticCacheCommit_ValueChanged;
            numericUpDownCacheCommitDynamic.ValueChanged += numericUpDownDynamicCacheCommit_ValueChanged;

            checkBoxRebuildPersistentCacheOnNextRun.Click += checkBoxRebuildPersistentCacheOnNextRun_CheckedChanged;
            textBoxCacheFileName.TextChanged += textBoxCacheFileName_TextChanged;
        }

        protected override void RefreshView()
        {
            base.RefreshView();
            
            // The flag stays true for all three steps, so radio, numeric, text and check box
            // assignments made while refreshing are not written back into the model.
            _ModifiedByRefresh = true;
            EnabledAllowedOptions();
            ManageGroupBoxVisibility();
            RefreshCacheOptions();
            _ModifiedByRefresh = false;
        }

        private void RefreshCacheOptions()
        { 
            // Only the options of the current type are refreshed. For example, Dynamic checks the
            // dynamic radio and then fills the option combo, the key column list, the commit count
            // and the load radios. None only checks its radio.
            switch (CachedLookup.CacheType)
            {
                case LookupCacheType.None:
                    radioButtonNoCaching.IsChecked = true;
                    break;
                case LookupCacheType.Static:
                    radioButtonStaticCaching.IsChecked = true;
                    RefreshStaticCachingOptions();
                    break;
                case LookupCacheType.Dynamic:
                    radioButtonDynamicCaching.IsChecked = true;
                    RefreshDynamicCachingOptions();
                    break;
                case LookupCacheType.Persisted:
                    radioButtonPersistentCaching.IsChecked = true;
                    RefreshPersistedCachingOptions();
                    break;
            }
        }

        private void ManageGroupBoxVisibility()
        {
            // Each comparison uses the same CacheType, so at most one of the three group boxes is
            // visible; None collapses all of them.
            groupBoxDYnamicCacheOptions.Visibility = CachedLookup.CacheType == LookupCacheType.Dynamic ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            groupBoxPersistedCache.Visibility = CachedLookup.CacheType == LookupCacheType.Persisted ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            groupBoxStaticCache.Visibility = CachedLookup.CacheType == LookupCacheType.Static ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }

        private void EnabledAllowedOptions()
        {
            // No caching is always selectable. Each other type is enabled only when Action
            // implements the interface that type needs.
            radioButtonNoCaching.IsEnabled = true;
            radioButtonStaticCaching.IsEnabled = CachedLookup is not null;
            radioButtonDynamicCaching.IsEnabled = DynamicCachedLookup is not null;
            radioButtonPersistentCaching.IsEnabled = PersistedCachedLookup is not null; 
        }

        private void RefreshPersistedCachingOptions()
        {
            checkBoxRebuildPersistentCacheOnNextRun.IsChecked = PersistedCachedLookup.RebuildPersistentCacheOnNextRun;
            textBoxCacheFileName.Text = PersistedCachedLookup.PersistentCacheFileName;
        }

        private void RefreshDynamicCachingOptions()
        {
            enumComboBoxCacheOptions.EnumType = typeof(DynamicLookupCacheOption);
            enumComboBoxCacheOptions.CurrentEnumValue = DynamicCachedLookup.DynamicLookupCacheOption;
            // The key column list is filled before SelectedItem is set, so the stored column name
            // can match one of the listed items.
            FillCacheKeyColumList();
            comboBoxKeyColumn.SelectedItem = DynamicCachedLookup.DynamicCacheKeyColumnName;
            numericUpDownCacheCommitDynamic.Value = DynamicCachedLookup.CacheCommitCount;

            radioButtonCacheAfterFirstUseDynamic.IsChecked = CachedLookup.LoadType == LookupCacheLoadType.LoadOnFirstUse;
            radioButtonFillCacheAtStartDynamic.IsChecked = CachedLookup.LoadType == LookupCacheLoadType.LoadAtStart;

            numericUpDownCacheCommitDynamic.Value = CachedLookup.CacheCommitCount;
            // Unlike the static commit box, this one is enabled whatever the load type is.
            numericUpDownCacheCommitDynamic.IsEnabled = true;
        }

        private void RefreshStaticCachingOptions()
        {
            radioButtonCacheAfterFirstUseStatic.IsChecked = CachedLookup.LoadType == LookupCacheLoadType.LoadOnFirstUse;
            radioButtonFillCacheAtStartStatic.IsChecked = CachedLookup.LoadType == LookupCacheLoadType.LoadAtStart;
            // When the lookup does not support loading at start, the fill-at-start button is
            // disabled but still shows the stored load type.
            radioButtonFillCacheAtStartStatic.IsEnabled = CachedLookup.SupportsLoadAtStart;

            numericUpDownCacheCommitStatic.Value = CachedLookup.CacheCommitCount;
            // The commit count can be edited only for LoadOnFirstUse, matching the load-type
            // handlers.
            numericUpDownCacheCommitStatic.IsEnabled = CachedLookup.LoadType == LookupCacheLoadType.LoadOnFirstUse;

        }

        private void FillCacheKeyColumList()
        {         
            // Without database or table info there is no schema to read, so the current item list
            // is left as it is.
            if (DynamicCachedLookup.DbInfo == null || DynamicCachedLookup.TableInfo == null)
            {
                return;
            }

            try
            {
                // Items are cleared only after the schema has been read, so a failing schema read
                // keeps the old list and shows the exception message instead.
                var table = DynamicCachedLookup.DbInfo.GetProvider().GetTableSchema(DynamicCachedLookup.TableInfo, DynamicCachedLookup.DbInfo);

                comboBoxKeyColumn.Items.Clear();
                foreach (TableColumn tableColumn in table.Columns)
                {
                    // Only integer columns are offered as keys. For example, a table with Id
                    // (Integer) and Name lists only Id.
                    if (tableColumn.DataType == DataType.Integer)
                    {
                        comboBoxKeyColumn.Items.Add(tableColumn.Name);
                    }
                }
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e.Message);
            }
        }

        private void textBoxCacheFileName_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // Every text change, each keystroke included, writes the full text to the model.
            PersistedCachedLookup.PersistentCacheFileName = textBoxCacheFileName.Text;
        }


        private void enumComboBoxCacheOptions_SelectedIndexChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // A null enum value is skipped because casting null to the enum type would throw.
            if (_ModifiedByRefresh || enumComboBoxCacheOptions.CurrentEnumValue == null)
            {
                return;
            }

            DynamicCachedLookup.DynamicLookupCacheOption = (DynamicLookupCacheOption)enumComboBoxCacheOptions.CurrentEnumValue;
        }

        private void comboBoxKeyCOlumn_SelectedIndexChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // A null selection, such as after the item list is cleared, is skipped so the stored
            // key column name is kept.
            if (_ModifiedByRefresh || comboBoxKeyColumn.SelectedItem == null)
            {
                return;
            }
            DynamicCachedLookup.DynamicCacheKeyColumnName = comboBoxKeyColumn.SelectedItem.ToString();
        }

        private void radioButtonCacheAfterLoading_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            var rb = (System.Windows.Controls.RadioButton)sender;
            // This handler is wired to Checked only, so the sender is normally checked and the
            // load type becomes LoadOnFirstUse. The false branch covers a call while the
            // button is unchecked.
            CachedLookup.LoadType = rb.IsChecked.Value ? LookupCacheLoadType.LoadOnFirstUse : LookupCacheLoadType.LoadAtStart;
            // Picking a load type updates the static commit box whichever group's button was
            // clicked. For example, choosing load-on-first-use enables it, and choosing
            // fill-at-start disables it.
            numericUpDownCacheCommitStatic.IsEnabled = CachedLookup.LoadType == LookupCacheLoadType.LoadOnFirstUse;
        }

        private void radioButtonLoadAllLookupValues_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            var rb = (System.Windows.Controls.RadioButton)sender;
            // This mirrors the handler above: a checked sender means LoadAtStart.
            CachedLookup.LoadType = rb.IsChecked.Value ? LookupCacheLoadType.LoadAtStart : LookupCacheLoadType.LoadOnFirstUse;
            numericUpDownCacheCommitStatic.IsEnabled = CachedLookup.LoadType == LookupCacheLoadType.LoadOnFirstUse;
        }

        private void radioButtonCachingTypeChanged_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // The model's cache type is set first because the visibility and option refresh that
            // follow both read CachedLookup.CacheType. This refresh runs without the refresh flag,
            // so events it raises reach the write-back handlers, which write back the values just
            // read from the model.
            SetCacheType();

            ManageGroupBoxVisibility();
            RefreshCacheOptions();
        }

        private void SetCacheType()
        {
            // The buttons are tested in a fixed order and the first checked one decides the type.
            // If none is checked, CacheType is left unchanged.
            if (radioButtonNoCaching.IsChecked.Value)
            {
                CachedLookup.CacheType = LookupCacheType.None;
            }
            else if (radioButtonStaticCaching.IsChecked.Value)
            {
                CachedLookup.CacheType = LookupCacheType.Static;
            }
            else if (radioButtonDynamicCaching.IsChecked.Value)
            {
                CachedLookup.CacheType = LookupCacheType.Dynamic;
            }
            else if (radioButtonPersistentCaching.IsChecked.Value)
            {
                CachedLookup.CacheType = LookupCacheType.Persisted;
            }
        }

        private void numericUpDownStaticCacheCommit_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // The cast to int drops any fraction, so 12.7 becomes 12. An empty box makes
            // Value.Value throw.
            CachedLookup.CacheCommitCount = (int)numericUpDownCacheCommitStatic.Value.Value;
        }

        private void numericUpDownDynamicCacheCommit_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // The dynamic box writes the same CacheCommitCount as the static box, so both boxes
            // edit one shared count.
            CachedLookup.CacheCommitCount = (int)numericUpDownCacheCommitDynamic.Value.Value;
        }
        
        private void checkBoxRebuildPersistentCacheOnNextRun_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // This runs on Click rather than on Checked, so it fires only on user clicks, and
            // IsChecked already holds the new state.
            PersistedCachedLookup.RebuildPersistentCacheOnNextRun = checkBoxRebuildPersistentCacheOnNextRun.IsChecked.Value;
        }

        protected override void LocalizeStrings()
        {
            // The base strings are set first, then each header and caption of this panel is taken
            // from the localized resources.
            base.LocalizeStrings();
            groupBoxDYnamicCacheOptions.Header = Localizable.Controls.EditorControlCachedLookup_groupBoxDYnamicCacheOptions_Text;
            radioButtonFillCacheAtStartDynamic.Content = Localizable.Controls.EditorControlCachedLookup_radioButtonFillCacheAtStartDynamic_Text;
            radioButtonCacheAfterFirstUseDynamic.Content = Localizable.Controls.EditorControlCachedLookup_radioButtonCacheAfterFirstUseDynamic_Text;
            label1.Content = Localizable.Controls.EditorControlCachedLookup_label1_Text;
            label4.Content = Localizable.Controls.EditorControlCachedLookup_label4_Text;
            label3.Content = Localizable.Controls.EditorControlCachedLookup_label3_Text;
            label2.Content = Localizable.Controls.EditorControlCachedLookup_label2_Text;
            radioButtonCacheAfterFirstUseStatic.Content = Localizable.Controls.EditorControlCachedLookup_radioButtonCacheAfterFirstUseStatic_Text;
            radioButtonFillCacheAtStartStatic.Content = Localizable.Controls.EditorControlCachedLookup_radioButtonFillCacheAtStartStatic_Text;
            groupBoxStaticCache.Header = Localizable.Controls.EditorControlCachedLookup_groupBoxStaticCache_Text;
            labelCacheCommitCount.Content = Localizable.Controls.EditorControlCachedLookup_labelCacheCommitCount_Text;
            groupBoxPersistedCache.Header = Localizable.Controls.EditorControlCachedLookup_groupBoxPersistedCache_Text;
            label5.Content = Localizable.Controls.EditorControlCachedLookup_label5_Text;
            checkBoxRebuildPersistentCacheOnNextRun.Content = Localizable.Controls.EditorControlCachedLookup_checkBoxRebuildPersistentCacheOnNextRun_Text;
            groupBoxCacheType.Header = Localizable.Controls.EditorControlCachedLookup_groupBoxCacheType_Text;
            radioButtonStaticCaching.Content = Localizable.Controls.EditorControlCachedLookup_radioButtonStaticCaching_Text;
            radioButtonDynamicCaching.Content = Localizable.Controls.EditorControlCachedLookup_radioButtonDynamicCaching_Text;
            radioButtonPersistentCaching.Content = Localizable.Controls.EditorControlCachedLookup_radioButtonPersistentCaching_Text;
            radioButtonNoCaching.Content = Localizable.Controls.EditorControlCachedLookup_radioButtonNoCaching_Text;
            label6.Content = Localizable.Controls.EditorControlCachedLookup_label6_Text;
            label7.Content = Localizable.Controls.EditorControlCachedLookup_label7_Text;
        }
    }
}
