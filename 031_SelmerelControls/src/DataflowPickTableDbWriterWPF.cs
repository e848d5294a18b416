/*
 * Configures the target table of a database-writer step in a data flow. RefreshView pushes the
 * stored writer options into the picker and the option controls while _Refreshing is set, so the
 * change handlers ignore the events this causes. Later, when the user changes the table, truncate
 * or favor-local-layout settings, the handlers write the new values back to DbWriterOptions and
 * Layout and rebuild the layout. CanMoveNext then checks the result, using _ContainsFields, which
 * is set by the last layout build for an existing table.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
using DbLayoutBuilder = Selmerel.Transfer.UiSupport.DbLayoutBuilder;
using TableControlUsage = Selmerel.UserInterface.TableControlUsage;

namespace Selmerel.Controls
{
	public partial class DataflowPickTableDbWriterWPF : BaseDataFlowItemEditorControlWPF
	{
		/// <summary>
		/// True only while RefreshView copies settings into the controls, so that handlers fired by
		/// those assignments do not write the values back.
		/// </summary>
		private bool _Refreshing;
		/// <summary>
		/// Cleared when building the layout of an existing table fails, and set again when a build
		/// succeeds; CanMoveNext refuses to continue while it is false.
		/// </summary>
		private bool _ContainsFields = true;

		public DataflowPickTableDbWriterWPF()
		{
			InitializeComponent();
			baseTable.pickTableControl.tableInfoControl.TableControlUsage = TableControlUsage.EditTable;
			baseTable.pickTableControl.tableInfoControl.TableInfoChanged += tableInfoControl_TableInfoChanged;
			baseTable.pickTableControl.tableInfoControl.TruncateTableCheckChanged += checkBoxTruncateTable_CheckedChanged;
			checkBoxFavorLocalLayout.Checked += CheckBoxFavorLocalLayout_CheckedChanged;
			checkBoxFavorLocalLayout.Unchecked += CheckBoxFavorLocalLayout_CheckedChanged;
		}
		/// <summary>
		/// Null when Action is not a database destination.
		/// </summary>
		private DataflowItemDataDestinationDatabase CurrentInstance
		{
			get { return Action as DataflowItemDataDestinationDatabase; }
		}
		public bool CanMoveNext
		{
			get
			{
				if (!baseTable.CanMoveNext) return false;

				// Fixed-width CSV bulk loading needs both a client and a server temp file path; a
				// missing object or an empty Path blocks moving on.
				if (CurrentInstance.DbWriterOptions.BulkLoadDataFormat == BulkLoadDataFormat.CsvFixedWidth)
				{
					if (CurrentInstance.DbWriterOptions.TempFileForBulkInsertClientPath == null ||
						CurrentInstance.DbWriterOptions.TempFileForBulkInsertServerPath == null ||
						string.IsNullOrEmpty(CurrentInstance.DbWriterOptions.TempFileForBulkInsertClientPath.Path) ||
						string.IsNullOrEmpty(CurrentInstance.DbWriterOptions.TempFileForBulkInsertServerPath.Path))
					{
						InfoBoxWPF.Show(Localization.Localizable.Messages.BulkLoadFilePathsNotConfigured.Text);
						return false;
					}

				}

				if (!_ContainsFields)
				{
					InfoBoxWPF.Show(Localization.Localizable.Messages.SelectedTableNotContainColumn.Text);
					return false;
				}

				return true;
			}
		}

		void tableInfoControl_TableInfoChanged(object sender, EventArgs e)
		{
			if (_Refreshing) return;

			// The chained assignment stores the same picker TableInfo both in the writer options
			// and in their DbInfo, keeping the two in step.
			CurrentInstance.DbWriterOptions.TableInfo = CurrentInstance.DbWriterOptions.DbInfo.TableInfo = baseTable.pickTableControl.tableInfoControl.TableInfo;
			CurrentInstance.DbWriterOptions.CreateNewTable = baseTable.pickTableControl.tableInfoControl.DbInfo.CreateNewTable;

			// Existing tables go through BuildTableLayout, which updates _ContainsFields. New
			// tables call the builder directly, so a failure there never blocks CanMoveNext.
			if (!CurrentInstance.DbWriterOptions.CreateNewTable)
			{
				DbLayout layout = BuildTableLayout(CurrentInstance.DbWriterOptions.DbInfo, CurrentInstance.DbWriterOptions.TableInfo);
				if (layout != null)
				{
					CurrentInstance.Layout = layout;
				}
			}
			else
			{
				try
				{
					DbLayout layout = (DbLayout)new DbLayoutBuilder(CurrentInstance.DbWriterOptions.DbInfo, CurrentInstance.DbWriterOptions.TableInfo).BuildRecordLayout();

					if (layout != null)
					{
						CurrentInstance.Layout = layout;
					}
				}
				catch (LayoutBuilderException exception)
				{
					// Yes keeps the current layout unchanged. No replaces it with an empty
					// DbLayout that carries only the table's name and TableType. A CPException of
					// another kind leaves the layout unchanged with no prompt.
					var msgResult = InfoBoxWPF.ShowYesNo(String.Format(Localization.Localizable.Strings.DoYouWantToKeppExistingLayout, exception.Message));

					if (msgResult == MessageBoxResult.No)
						CurrentInstance.Layout = new DbLayout { TableName = CurrentInstance.DbWriterOptions.TableInfo.Name, TableType = CurrentInstance.DbWriterOptions.TableInfo.TableType };
				}
				catch (CPException)
				{
				}
			}

			// The dependent controls are refreshed after the layout is updated so that they show
			// the new table's layout and options.
			dbWriterControl.CurrentInstance = CurrentInstance;
			dbmsOptionsDataFlow.DbLayout = CurrentInstance.Layout as DbLayout;
			dbmsOptionsDataFlow.Options = CurrentInstance.DbWriterOptions;
			HandleEnableDisableOfTruncate();
		}

		protected DbLayout BuildTableLayout(DatabaseInfo dbInfo, Core.TableInfo tableInfo)
		{
			try
			{
				var layout = (DbLayout)new DbLayoutBuilder(dbInfo, tableInfo).BuildRecordLayout();
				_ContainsFields = true;
				return layout;
			}
			catch (Core.CPException e)
			{
				InfoBoxWPF.ShowError(e);
				_ContainsFields = false;
				return null;
			}
		}


		void checkBoxTruncateTable_CheckedChanged(object sender, EventArgs e)
		{
			if (_Refreshing) return;
			CurrentInstance.DbWriterOptions.TruncateTable = baseTable.pickTableControl.tableInfoControl.TruncateCheckBoxIsChecked;
		}

		private void CheckBoxFavorLocalLayout_CheckedChanged(object sender, EventArgs e)
		{
			if (_Refreshing) return;
			// The setting is stored only when the layout's reader options are DbReaderOptions;
			// otherwise the click has no effect.
			if (CurrentInstance.Layout.ReaderOptions is DbReaderOptions dbReaderOptions)
			{
				dbReaderOptions.FavorLocalLayout = checkBoxFavorLocalLayout.IsChecked.Value;
			}
		}

		void HandleEnableDisableOfTruncate()
		{
			// When truncate is supported, the checkbox is disabled for a table still to be created
			// and enabled for an existing one; for example, CreateNewTable true gives a disabled
			// checkbox. When truncate is not supported, the checkbox is hidden.
			if (CurrentInstance.DbWriterOptions.DbInfo.GetProvider().SupportsTruncate)
			{
				if (CurrentInstance.DbWriterOptions.CreateNewTable)
					baseTable.pickTableControl.tableInfoControl.TruncateCheckBoxIsEnabled = false;
				else
					baseTable.pickTableControl.tableInfoControl.TruncateCheckBoxIsEnabled = true;
			}
			else
			{
				baseTable.pickTableControl.tableInfoControl.TruncateCheckBoxIsVisible = false;
			}
		}

		protected override void RefreshView()
		{
			_Refreshing = true;

			baseTable.Action = Action;

			// A null provider means no database is configured, so the view refuses to load and
			// throws.
			if (CurrentInstance.DbWriterOptions.DbInfo.GetProvider() is INullDbProvider)
				throw new DbProviderException(Localization.Localizable.Messages.DatabaseInfoNotSet.Text);

			// A delimited-file target always gets a new table named after the action. The picker
			// is switched to AddTable and disabled, and the option panels are collapsed.
			if (CurrentInstance.DbWriterOptions.DbInfo.GetProvider().ProviderType == DataProviderType.FileDelimited)
			{
				var extractTable = new TableInfo(Action.Name);
				CurrentInstance.DbWriterOptions.CreateNewTable = true;
				CurrentInstance.DbWriterOptions.TableInfo = extractTable;

				baseTable.pickTableControl.tableInfoControl.TableControlUsage = TableControlUsage.AddTable;
				baseTable.pickTableControl.tableInfoControl.IsEnabled = false;
				panelOptions.Visibility = Visibility.Collapsed;
				dbmsOptionsDataFlow.Visibility = Visibility.Collapsed;


			}
			// This runs after the delimited-file block, so a provider without DDL support ends
			// with CreateNewTable false even if that block had set it to true.
			if (!CurrentInstance.DbWriterOptions.DbInfo.GetProvider().SupportsDdl)
			{
				CurrentInstance.DbWriterOptions.CreateNewTable = false;
				baseTable.pickTableControl.tableInfoControl.TableControlUsage = TableControlUsage.ListTables;
			}

			if (DesignerContext != null && DesignerContext.Document.SafeMode)
				return;

			baseTable.pickTableControl.tableInfoControl.CurrentInstance = new Persistence.DataSource(CurrentInstance.DbWriterOptions.DbInfo);
			baseTable.pickTableControl.tableInfoControl.TableInfo = CurrentInstance.DbWriterOptions.TableInfo;

			dbWriterControl.CurrentInstance = CurrentInstance;

			// && binds before ||, so this reads (SharingConnection && use transaction) || share
			// instance; a null setting counts as false. For example, SharingConnection false with
			// the share-instance setting true still disables transaction options.
			if (CurrentInstance.SharingConnection && (CurrentInstance.DbInfo.SharedConnectionUseTransaction ?? false)
				|| (CurrentInstance.DbInfo.SharedConnectionShareConnectionInstanceAmongDestinations ?? false))
			{
				dbmsOptionsDataFlow.DisableTransactionOptions = true;
			}
			dbmsOptionsDataFlow.DesignerContext = DesignerContext;
			dbmsOptionsDataFlow.DbLayout = CurrentInstance.Layout as DbLayout;
			dbmsOptionsDataFlow.Options = CurrentInstance.DbWriterOptions;
			dbWriterControl.SupportsUpsert = CurrentInstance.DbInfo.GetProvider().SupportsUpsert;

			HandleEnableDisableOfTruncate();

			baseTable.pickTableControl.tableInfoControl.TruncateCheckBoxIsChecked = CurrentInstance.DbWriterOptions.TruncateTable;
			// A layout that is null or has no DbReaderOptions shows the box unchecked.
			checkBoxFavorLocalLayout.IsChecked = (CurrentInstance.Layout?.ReaderOptions as DbReaderOptions)?.FavorLocalLayout ?? false;

			_Refreshing = false;
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			label3.Content = Localization.Localizable.Controls.LorlaviaDataTypes;
			checkBoxFavorLocalLayout.Content = Localization.Localizable.Controls.WizardPagePickTableSource_checkBoxFavorLocalLayout_Text;
		}
	}
}
