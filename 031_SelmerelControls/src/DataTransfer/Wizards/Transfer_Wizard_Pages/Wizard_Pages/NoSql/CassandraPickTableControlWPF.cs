/*
 * Lets the user choose which table in the source's keyspace a Cassandra dataflow source reads, and
 * how that read is partitioned. RefreshView lists the keyspace's tables and restores the stored
 * table and partition settings while _Refreshing is set, so the option handlers skip writing those
 * values back. Choosing a table stores its name, reloads the key-field list and regenerates the
 * source layout from the table metadata. Each partition control writes straight into the source's
 * ReaderOptions through the Options property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cassandra;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.NoSql;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.NoSql
{
	/// <summary>
	/// This control is to setup Cassandra table as a source
	/// </summary>
	public partial class CassandraPickTableControlWPF : BaseDataFlowItemEditorControlWPF
	{
		bool _Refreshing;
		DataflowItemDataSourceCassandra _CassandraSource => (DataflowItemDataSourceCassandra)Action;
		public CassandraPickTableControlWPF()
		{
			InitializeComponent();
			comboBoxTables.SelectionChanged += ComboBoxCollection_SelectedIndexChanged;
			checkBoxPartition.Click += CheckBoxPartition_CheckedChanged;
			checkBoxFilteration.Click += CheckBoxFilteration_CheckedChanged;
			numericUpDownPartitions.ValueChanged += NumericUpDownPartitions_ValueChanged;
			comboBoxKey.SelectionChanged += ComboBoxKey_SelectedIndexChanged;
			textBoxKeys.TextChanged += TextBoxKeys_TextChanged;
		}

		protected override void RefreshView()
		{
			// In safe mode the view is not filled at all, so no keyspace metadata is read.
			if (DesignerContext?.IsSafeMode ?? false)
			{
				return;
			}
			_Refreshing = true;
			if (_CassandraSource != null)
			{
				comboBoxTables?.Items?.Clear();
				_CassandraSource.DbInfo.GetTablesInKeyspace().Select(item => item.Name).ToArray().ForEach(e =>
				{
					comboBoxTables.Items.Add(e);
				});
				// Setting Text can select the matching table and raise SelectionChanged; that
				// handler does not check _Refreshing, so the layout may be regenerated during a
				// refresh.
				comboBoxTables.Text = _CassandraSource.TableName;
				FillCombo();
				if (!string.IsNullOrEmpty(Options.PartitionKeyField))
					comboBoxKey.SelectedItem = Options.PartitionKeyField;
				// Values are joined with commas here and split back on commas by
				// GetFieldValueList.
				textBoxKeys.Text = Options.PartitionKeyValues.ToDelimitedString(",");
				checkBoxPartition.IsChecked = Options.PartitionTable;
				checkBoxFilteration.IsChecked = Options.AllowPartitionFilter;
				numericUpDownPartitions.Value = Options.PartitionCount;
			}
			_Refreshing = false;
		}

		void FillCombo()
		{
			comboBoxKey.ItemsSource = GetFields();
		}

		/// <summary>
		/// Lists the names of the chosen table's columns whose type the source does not treat as
		/// complex; the list is empty when no table is set, the metadata is null, or reading fails,
		/// and a failure is also shown as an error.
		/// </summary>
		private List<string> GetFields()
		{
			var keys = new List<string>();
			try
			{
				if (!string.IsNullOrEmpty(_CassandraSource.TableName))
				{
					var schemaTable = _CassandraSource.DbInfo.GetTableMetadata(_CassandraSource.TableName);
					if (schemaTable != null)
					{
						keys = schemaTable.TableColumns.Where(x => !_CassandraSource.IsComplexDataType(x.TypeCode)).Select(x => x.Name).ToList();
					}
				}
			}
			catch (Exception e)
			{
				InfoBoxWPF.ShowError(e);
			}
			return keys;
		}

		private void ComboBoxCollection_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				// TableName and the key list change only when a different, non-empty table is
				// picked; a cleared selection keeps the stored table.
				if (_CassandraSource.TableName != comboBoxTables.SelectedItem?.ToString())
				{
					if (!string.IsNullOrEmpty(comboBoxTables.SelectedItem?.ToString()))
					{
						_CassandraSource.TableName = comboBoxTables.SelectedItem.ToString();
						FillCombo();
					}
				}

				// The layout is regenerated whenever a table name is set, even when the selection
				// did not change it.
				if (string.IsNullOrEmpty(_CassandraSource.TableName))
					return;

				var allTables = _CassandraSource.DbInfo.GetTableMetadata(_CassandraSource.TableName);
				_CassandraSource.GenerateLayout(allTables);
			}
			catch (Exception exp)
			{
				InfoBoxWPF.ShowError(exp.Message);
			}
		}
		private void CheckBoxPartition_CheckedChanged(object sender, EventArgs e)
		{
			if (_Refreshing)
				return;

			Options.PartitionTable = checkBoxPartition.IsChecked.GetValueOrDefault();
		}
		private void CheckBoxFilteration_CheckedChanged(object sender, EventArgs e)
		{
			if (_Refreshing)
				return;

			Options.AllowPartitionFilter = checkBoxFilteration.IsChecked.GetValueOrDefault();
		}
		private void NumericUpDownPartitions_ValueChanged(object sender, EventArgs e)
		{
			if (_Refreshing)
				return;

			// The cast to int drops any fractional part, so 3.7 becomes 3.
			Options.PartitionCount = (int)numericUpDownPartitions.Value.Value;
		}
		private void ComboBoxKey_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_Refreshing)
				return;

			if (comboBoxKey.SelectedItem != null)
			{
				Options.PartitionKeyField = comboBoxKey.SelectedItem.ToString();
			}
		}

		private void TextBoxKeys_TextChanged(object sender, EventArgs e)
		{
			if (_Refreshing)
				return;

			Options.PartitionKeyValues = GetFieldValueList(textBoxKeys.Text);
		}

		/// <summary>
		/// Splits without trimming, so "a, b" gives "a" and " b", and empty text gives a list
		/// holding one empty string.
		/// </summary>
		private List<string> GetFieldValueList(string commaSeparatedValues)
		{
			return new List<string>(commaSeparatedValues.Split(','));
		}

		/// <summary>
		/// Reader options of the current source; the handlers change them in place rather than
		/// replacing them.
		/// </summary>
		private DbReaderOptions Options
		{
			get { return _CassandraSource.ReaderOptions; }
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			groupBoxTablePartition.Header = Localizable.Controls.WizardPagePickTableSource_groupBoxTablePartition_Text;
			labelKeys.Content = Localizable.Controls.WizardPagePickTableSource_labelKeys_Text;
			label2.Content = Localizable.Controls.WizardPagePickTableSource_label2_Text;
			label1.Content = Localizable.Controls.WizardPagePickTableSource_label1_Text;
			checkBoxPartition.Content = Localizable.Controls.WizardPagePickTableSource_checkBoxPartition_Text;
			checkBoxFilteration.Content = Localizable.Controls.AllowFilterationPickTable;
			labelPickTable.Content = Localizable.Controls.PickTable;
		}
	}
}
