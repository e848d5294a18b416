/*
 * Edits a database table source in a dataflow. The user picks a table, and the control rebuilds
 * the item's record layout for it. It also edits the partitioning, string trimming, collection and
 * local layout flags in the layout's reader options. RefreshView loads those options into the
 * controls while _Refreshing is set, so the change handlers, which write straight into the shared
 * reader options, do nothing during the load. CDC status and the partition key field list are
 * computed on background tasks, and their results are marshalled to the UI thread wherever they
 * touch controls through the Dispatcher.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Controls.TransferControls.Reader_Options;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
using System;
using TableControlUsage = Selmerel.UserInterface.TableControlUsage;

namespace Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.Database
{
	public partial class DataFlowPickTableSourceControlWPF : BaseDataFlowItemEditorControlWPF
	{
        /// <summary>
        /// Set while RefreshView copies options into the controls; every change handler returns
        /// early while it is true, so the load is not written back into Options.
        /// </summary>
        bool _Refreshing = false;
		/// <summary>
		/// Holds the name of the stored table when RefreshView finds that it exists, otherwise an
		/// empty string.
		/// </summary>
		public string _OriginalTableName;
        /// <summary>
        /// Records whether the last layout build succeeded; BuildTableLayout sets it to false when
        /// building throws.
        /// </summary>
        public bool _ContainsFields = true;

		public DataFlowPickTableSourceControlWPF()
		{
			InitializeComponent();
			
			pickTableControl.tableInfoControl.TableControlUsage = TableControlUsage.Source;
			pickTableControl.tableInfoControl.TableObjectTypes = TableObjectTypes.Table | TableObjectTypes.SystemTable;
			// Picking a different table triggers a layout rebuild in
			// tableInfoControl_TableInfoChanged.
			pickTableControl.tableInfoControl.TableInfoChanged += tableInfoControl_TableInfoChanged;
			
			cdcOptions.HideChangesSinceLastReadOption = true;

            checkBoxFavorLocalLayout.Click += checkBoxFavorLocalLayout_CheckedChanged;
            checkBoxTrimStrings.Click += CheckBoxTrimStrings_CheckedChanged;
			checkBoxShowCollections.Click += checkBoxShowCollections_CheckedChanged;
			checkBoxPartition.Click += checkBoxPartition_CheckedChanged;
        }

        public DataflowItemDataWithLayout ItemData
        {
            // Casts the editor's Action, so this throws if the action is not a
            // DataflowItemDataWithLayout.
            get { return (DataflowItemDataWithLayout)Action; }
        }

        private DbReaderOptions Options
        {
            // The reader options live on the current layout, so after a new layout is assigned
            // this returns the options that were carried over onto it.
            get { return ((DbLayout)ItemData.Layout).ReaderOptions; }
        }

		private void tableInfoControl_TableInfoChanged(object sender, EventArgs e)
		{
			if (_Refreshing) {
                return;
            }

			// In a virtual data model document, the fields of the cached virtual layout for this
			// item are cleared whenever the table changes.
			if (DesignerContext.Document is DataModelDocumentVirtual virtualDoc &&
                virtualDoc.GetCacheInfo(ItemData?.Name)?.VirtualModelLayout is { } virtualLayout)
			{
				virtualLayout.Fields?.Clear();
			}

			Task.Run(() => SetCdcStatus());

			DbLayout itemDataLayout = BuildTableLayout();
            
			// A null layout means building failed and the error was already shown, so the previous
			// layout stays in place.
			if(itemDataLayout == null) 
			{
				return; 
			}
			
			ItemData.Layout = itemDataLayout;
			cdcOptions.ItemData = this.ItemData;
			Task.Run(() => FillCombo());
		}

		private void SetCdcStatus()
		{
			var layout = (DbLayout)ItemData.Layout;

            // When the provider is an IAdmDbProvider, the connection info comes from the model it
            // returns; otherwise the layout's own DbInfo is used.
            var dbInfo = layout.DbInfo.GetProvider() is IAdmDbProvider provider ? 
                (provider.GetModel(layout.DbInfo) as DbDataModel)?.DbInfo :
                layout.DbInfo;

			var providerOptions = new CdcProviderOptions{ Table = pickTableControl.tableInfoControl.TableInfo, DbInfo = dbInfo };
			// Incremental read counts as enabled only when the strategy uses an incremental read
			// file and that file's path is not blank.
			var isIncrementalReadEnabled = Options.IncrementalReadStrategy == IncrementalReadStrategy.UseIncrementalReadFile
				&& !string.IsNullOrWhiteSpace(Options.IncrementalTransferFilePath.UncPath);

			if (dbInfo.GetProvider().SupportsDatabaseCdc)
			{
				// Because of short-circuiting, no CDC provider is created when incremental read is
				// enabled. When the provider does not support database CDC, IsCdcEnabled is left
				// as it was.
				cdcOptions.IsCdcEnabled = isIncrementalReadEnabled || dbInfo.GetProvider().CreateCdcProvider(providerOptions).IsCdcEnabled();
			}
		}

        private void checkBoxFavorLocalLayout_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }
            Options.FavorLocalLayout = checkBoxFavorLocalLayout.IsChecked ?? false;
        }

        private void CheckBoxTrimStrings_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }
            Options.TrimStrings = checkBoxTrimStrings.IsChecked ?? false;
        }
		
		private void checkBoxShowCollections_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }
            // A null check state maps to false here as well, matching the other handlers.
            Options.ShowCollections = checkBoxShowCollections.IsChecked is true;
        }
		
        private DbLayout BuildTableLayout()
        {
            try
            {
                var itemDataLayout = (DbLayout)ItemData.Layout;
                var readerOptions = itemDataLayout.ReaderOptions;

                // Builds a fresh record layout for the picked table, then moves the existing
                // reader options onto it and points their DbInfo at the new table, so option edits
                // survive a table change.
                var result = (DbLayout)new DbLayoutBuilder(itemDataLayout.DbInfo, 
                    pickTableControl.tableInfoControl.TableInfo).BuildRecordLayout(); 
                result.ReaderOptions = readerOptions;
                result.ReaderOptions.DbInfo.TableInfo = pickTableControl.tableInfoControl.TableInfo;
				_ContainsFields = true;
                return result;
            }
            catch (CPException ex)
            {
                InfoBoxWPF.ShowError(ex);
				_ContainsFields = false;
                return null;
            }
        }

        protected override void RefreshView()
        {
			// When the designer is in safe mode virtual source is not created yet
			// because it is created on queue work item which is not executed in safe mode.
            if (DesignerContext?.IsSafeMode == true)
            {
                return;
            }
			
            // For Incremental Read, check if the user has license for CdcHash.
            if (!JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("CdcHash"))
            {
                cdcOptions.Visibility = System.Windows.Visibility.Collapsed;
            }

            // Virtual data model documents hide both the CDC options and the dynamic layout
            // control.
            if (DesignerContext?.Document is DataModelDocumentVirtual)
            {
                cdcOptions.Visibility = System.Windows.Visibility.Collapsed;
                dynamicLayoutControl1.Visibility = System.Windows.Visibility.Collapsed;
            }

			// From here to the reset at the end, controls are written from Options without the
			// handlers writing anything back.
			_Refreshing = true;
            base.RefreshView();
            var dbLayout = (DbLayout)ItemData.Layout;
            // We need to see if this table exists, otherwise
            // we need to clear out the name
			bool existTable = false;
			// A provider or database error is shown and leaves existTable false, so the stored
			// table name is cleared just as if the table were missing.
			try
			{
                existTable = Options.DbInfo.GetProvider().DoesTableExist(Options.DbInfo, Options.DbInfo.TableInfo);
			}
			catch (DbProviderException ex)
			{
                InfoBoxWPF.ShowError(ex);
			}
            catch (System.Data.Common.DbException ex)
            {
                InfoBoxWPF.ShowError(ex);
            }

			if (!existTable)
			{
				_OriginalTableName = string.Empty;
                dbLayout.ReaderOptions.DbInfo.TableInfo = null;
				dbLayout.ReaderOptions.DbInfo.TableName = string.Empty;
			}
			else
			{
				_OriginalTableName = dbLayout.ReaderOptions.DbInfo.TableInfo.Name;

				// The key selection runs after FillCombo in the same task, so it replaces the
				// first item that FillCombo selects by default.
				Task.Run(() => 
                {
                    FillCombo();

                    // Set PartitionKeyField selected item after combox is populated
                    if (!string.IsNullOrEmpty(Options.PartitionKeyField))
                    {
                        Dispatcher.Invoke(() => comboBoxKey.SelectedItem = Options.PartitionKeyField);
                    }
                });

				// Stored key values are shown joined with commas; textBoxKeys_TextChanged splits
				// the text back on commas.
				textBoxKeys.Text = Options.PartitionKeyValues.ToDelimitedString(",");
			}

            pickTableControl.tableInfoControl.CurrentInstance = new DataSource(dbLayout.ReaderOptions.DbInfo);
            cdcOptions.DesignerContext = DesignerContext;
            
            Task.Run(() => SetCdcStatus());

            cdcOptions.ItemData = this.ItemData;

            checkBoxPartition.IsChecked = Options.PartitionTable;
            checkBoxTrimStrings.IsChecked = Options.TrimStrings;
			checkBoxShowCollections.IsChecked = Options.ShowCollections;
			// The collections checkbox is shown only for virtual database sources and hidden for
			// every other item type.
			checkBoxShowCollections.Visibility = ItemData is DataflowItemDataSourceVirtualDatabase ? Visibility.Visible : Visibility.Collapsed;
            checkBoxFavorLocalLayout.IsChecked = Options.FavorLocalLayout;
			numericUpDownPartitions.Value = Options.PartitionCount;

			if (ItemData is ISupportsDynamicLayout)
            {
                dynamicLayoutControl1.Item = (ISupportsDynamicLayout)ItemData;
            }
			else
			{
				dynamicLayoutControl1.Visibility = System.Windows.Visibility.Collapsed;
			}
			_Refreshing = false;
        }

        private void checkBoxPartition_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

			Options.PartitionTable = checkBoxPartition.IsChecked ?? false;
		}

        private void numericUpDownPartitions_ValueChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }
			Options.PartitionCount = (int)numericUpDownPartitions.Value.Value;
        }

        private void comboBoxKey_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }
			// An empty selection stores a null key field.
			Options.PartitionKeyField = comboBoxKey.SelectedItem?.ToString();
        }

        private void textBoxKeys_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }
			Options.PartitionKeyValues = GetFieldValueList(textBoxKeys.Text);
        }

        private List<string> GetFieldValueList(string commaSeparatedValues)
        {
            // Splits on every comma with no trimming and no removal of empty entries: "a, b" gives
            // "a" and " b", and an empty box gives one empty string.
            return new List<string>(commaSeparatedValues.Split(','));
        }

        /// <summary>
        /// Reads the columns on the calling thread, which is a background task in both callers, and
        /// moves only the combo update onto the UI thread. The first field is selected whenever the
        /// list is not empty.
        /// </summary>
        private void FillCombo()
        {
			
            var items = GetFields();

            Dispatcher.Invoke(() =>
            {
                comboBoxKey.ItemsSource = items;

                if (comboBoxKey.Items?.Count > 0)
                {
                    comboBoxKey.SelectedIndex = 0;
                }
            });
        }

        private List<string> GetFields()
        {
            var items = new List<string>();

            // A missing table, or one without a name, yields an empty list without contacting the
            // database.
            if (Options.DbInfo?.TableInfo == null || string.IsNullOrEmpty(Options.DbInfo.TableInfo.Name))
            {
                return items;
            }
			Table tbl = null;
			try
			{

				// Works on a copy, so filling in the schema does not change the stored table info.
				// The schema falls back from the table's own, to the connection's, to the provider
				// default.
				TableInfo tableInfo = new TableInfo(Options.DbInfo.TableInfo);
				tableInfo.Schema = string.IsNullOrEmpty(tableInfo.Schema)
					? (string.IsNullOrEmpty(Options.DbInfo.Schema) ? Options.DbInfo.GetProvider().GetDefaultSchema(Options.DbInfo) : Options.DbInfo.Schema)
					: tableInfo.Schema ;

                tbl = Options.DbInfo.GetProvider().GetTableSchema(tableInfo, Options.DbInfo);
			}
			catch (System.Data.Common.DbException ex)
			{
                // Errors are shown through the dispatcher because this runs off the UI thread; the
                // returned list then stays empty.
                Dispatcher.Invoke(() => InfoBoxWPF.ShowError(ex));
			}
			catch (DbProviderException ex)
			{
                Dispatcher.Invoke(() => InfoBoxWPF.ShowError(ex));
			}

            if (tbl != null)
            {
                foreach (IColumn col in tbl.Columns)
                {
                    // Columns whose names contain a dot or an opening bracket, such as
                    // "Address.City", and columns with collections are not offered as partition
                    // keys.
                    if (! col.Name.ContainsAnyChar('.', '[') && !col.HasCollections)
                    {
                        items.Add(col.Name);
                    }
                }
            }

			return items;
		}

        protected override void LocalizeStrings()
        {
            // Base strings are set first, then this page's group box, labels and checkboxes.
            base.LocalizeStrings();

            groupBoxTablePartition.Header = Localizable.Controls.WizardPagePickTableSource_groupBoxTablePartition_Text;
            labelKeys.Content = Localizable.Controls.WizardPagePickTableSource_labelKeys_Text;
            label2.Content = Localizable.Controls.WizardPagePickTableSource_label2_Text;
            label1.Content = Localizable.Controls.WizardPagePickTableSource_label1_Text;
            checkBoxPartition.Content = Localizable.Controls.WizardPagePickTableSource_checkBoxPartition_Text;
            checkBoxFavorLocalLayout.Content = Localizable.Controls.WizardPagePickTableSource_checkBoxFavorLocalLayout_Text;
            checkBoxTrimStrings.Content = Localizable.Controls.WizardPagePickTableSource_checkBoxTrimStrings_Text;
			checkBoxShowCollections.Content = Localizable.Controls.WizardPagePickTableSource_checkBoxShowCollections_Text;
			label3.Content = Localizable.Controls.WizardPagePickTableSource_label3_Text;

        }
	}
}
