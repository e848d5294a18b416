/*
 * Edits the index list of the current flow item, which must implement ISupportsIndexes, through a
 * list box of indexes, property check boxes and two grids for key columns and include columns.
 * RefreshView rebuilds the view in order: it finds the current document, repairs the indexes,
 * rebinds the list, rebuilds the grid columns and builds the toolbar. Choosing an index calls
 * ShowIndex, and ShowIndex first writes the grid rows of the index shown before back into that
 * Index, using its position in _previousIndex, and then loads the new one. While the code itself
 * changes controls it sets _modifiedByRefresh, so the event handlers ignore those changes. A
 * one-second DispatcherTimer keeps the toolbar's enabled states current.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.WindowsControls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;
using Index = Selmerel.Core.Index;

namespace Selmerel.Controls;

public partial class DataModelIndexListEditorControlWPF : BaseDataFlowItemEditorControlWPF, IComponentConnector
{
	/// <summary>
	/// Position in Indexes of the index whose columns the grids hold, or -1 when none.
	/// SyncGridWithIndex uses it to write grid edits back, and DeleteIndex resets it so a removed
	/// position is not synced onto the index that moves into it.
	/// </summary>
	private int _previousIndex = -1;

	/// <summary>
	/// True while the code fills or reselects controls, so the selection, check box and collection
	/// handlers skip work that only user edits should trigger.
	/// </summary>
	private bool _modifiedByRefresh;

	/// <summary>
	/// One view model per Index in list order, so a list-box position equals the same position in
	/// Indexes; SelectedIndex and the handlers depend on this.
	/// </summary>
	private ObservableCollection<IndexViewModel> _observableIndexList = new ObservableCollection<IndexViewModel>();

	/// <summary>
	/// Replaced with a new collection each time an index is shown, after the old rows have been
	/// written back.
	/// </summary>
	private ObservableCollection<IndexColumnViewModel> _observableIndexColumnList;

	private ObservableCollection<IncludeColumnViewModel> _observableIndexIncludeColumnList;

	private readonly DispatcherTimer _timer;

	/// <summary>
	/// For date-time dimensions ShowIndex disables the properties box and stops hit testing on both
	/// grids.
	/// </summary>
	private bool IsReadOnly => Action is IDateTimeDimension;

	/// <summary>
	/// These three properties cast Action with "as" on each access, so a null reference exception
	/// follows if Action does not implement ISupportsIndexes.
	/// </summary>
	private DbLayout DbLayout => (Action as ISupportsIndexes).DbLayout;

	private TableInfo TableInfo => (Action as ISupportsIndexes).TableInfo;

	private IndexList Indexes => (Action as ISupportsIndexes).Indexes;

	/// <summary>
	/// Maps the list-box position straight onto Indexes, which holds only while both lists are in
	/// the same order.
	/// </summary>
	public Index SelectedIndex
	{
		get
		{
			if (IndexListBox.SelectedIndex < 0)
			{
				return null;
			}
			return Indexes.GetAt(IndexListBox.SelectedIndex);
		}
	}

	public DataModelDocument DataModelDoc
	{
		get; set;
	}

	public DataModelIndexListEditorControlWPF()
	{
		InitializeComponent();
		AddDelegates();
		// The timer starts here, before the control is loaded; Loaded and Unloaded only attach and
		// detach its Tick handler.
		_timer = new DispatcherTimer();
		_timer.Interval = TimeSpan.FromMilliseconds(1000.0);
		_timer.Tick += Timer_Tick;
		_timer.Start();
	}

	private void Timer_Tick(object sender, EventArgs e)
	{
		RefreshEnabledDisabled();
	}

	private void RefreshEnabledDisabled()
	{
		// With no toolbar, a null link collection is passed on and the toolbar refresh is skipped.
		IdeManager.Instance.RefreshEnabledDisabled(_toolbar?.CommandLinks);
		_toolbar?.Refresh();
	}

	private void BuildToolBar()
	{
		// Unlike RefreshEnabledDisabled, this uses _toolbar without a null check, so the toolbar
		// must exist before RefreshView runs.
		DataModelIndexListEditorControlToolbarBuilder dataModelIndexListEditorControlToolbarBuilder = new DataModelIndexListEditorControlToolbarBuilder(this);
		dataModelIndexListEditorControlToolbarBuilder.Build(_toolbar.CommandLinks);
		_toolbar.Refresh();
	}

	private void AddDelegates()
	{
		IndexListBox.SelectionChanged += IndexListBox_SelectionChanged;
		IndexListBox.KeyDown += IndexListBox_KeyDown;
		CheckBoxIsClustered.Click += CheckBoxIsClustered_CheckedChanged;
		CheckBoxColumnStore.Click += CheckBoxColumnStore_CheckedChanged;
		CheckBoxIsUnique.Click += CheckBoxIsUnique_CheckedChanged;
		CheckBoxIsPrimaryKey.Click += CheckBoxIsPrimaryKey_Click;
		CheckBoxIsUniqueConstraint.Click += CheckBoxIsUniqueConstraint_CheckedChanged;
		TextBoxName.TextChanged += TextBoxName_TextChanged;
		// These width handlers are attached only here; the Loaded handler reattaches just the
		// named handlers and the timer tick.
		DataGridViewColumns.Loaded += delegate
		{
			AdjustGridColumnWidths(DataGridViewColumns);
		};
		DataGridViewIncludeColumns.Loaded += delegate
		{
			AdjustGridColumnWidths(DataGridViewIncludeColumns);
		};
		DataGridViewColumns.SizeChanged += delegate
		{
			AdjustGridColumnWidths(DataGridViewColumns);
		};
		DataGridViewIncludeColumns.SizeChanged += delegate
		{
			AdjustGridColumnWidths(DataGridViewIncludeColumns);
		};
		GroupBoxIndexIncludeColumns.IsVisibleChanged += delegate
		{
			AdjustColumnSizesOnVisibility();
		};
		base.Unloaded += DataModelIndexListEditorControlWPF_Unloaded;
		base.Loaded += DataModelIndexListEditorControlWPF_Loaded;
	}

	/// <summary>
	/// Attaches again the named handlers and the timer tick that Unloaded detaches, removing them
	/// first so the first load after construction keeps a single subscription.
	/// </summary>
	private void DataModelIndexListEditorControlWPF_Loaded(object sender, RoutedEventArgs e)
	{
		IndexListBox.SelectionChanged -= IndexListBox_SelectionChanged;
		IndexListBox.KeyDown -= IndexListBox_KeyDown;
		CheckBoxIsClustered.Click -= CheckBoxIsClustered_CheckedChanged;
		CheckBoxColumnStore.Click -= CheckBoxColumnStore_CheckedChanged;
		CheckBoxIsUnique.Click -= CheckBoxIsUnique_CheckedChanged;
		CheckBoxIsPrimaryKey.Click -= CheckBoxIsPrimaryKey_Click;
		CheckBoxIsUniqueConstraint.Click -= CheckBoxIsUniqueConstraint_CheckedChanged;
		TextBoxName.TextChanged -= TextBoxName_TextChanged;
		_timer.Tick -= Timer_Tick;
		IndexListBox.SelectionChanged += IndexListBox_SelectionChanged;
		IndexListBox.KeyDown += IndexListBox_KeyDown;
		CheckBoxIsClustered.Click += CheckBoxIsClustered_CheckedChanged;
		CheckBoxColumnStore.Click += CheckBoxColumnStore_CheckedChanged;
		CheckBoxIsUnique.Click += CheckBoxIsUnique_CheckedChanged;
		CheckBoxIsPrimaryKey.Click += CheckBoxIsPrimaryKey_Click;
		CheckBoxIsUniqueConstraint.Click += CheckBoxIsUniqueConstraint_CheckedChanged;
		TextBoxName.TextChanged += TextBoxName_TextChanged;
		_timer.Tick += Timer_Tick;
	}

	private void DataModelIndexListEditorControlWPF_Unloaded(object sender, RoutedEventArgs e)
	{
		// Writes the pending grid rows back into the shown index before the handlers go, so edits
		// made just before unloading reach the model.
		if (_previousIndex != -1)
		{
			SyncGridWithIndex(_previousIndex);
		}
		IndexListBox.SelectionChanged -= IndexListBox_SelectionChanged;
		IndexListBox.KeyDown -= IndexListBox_KeyDown;
		CheckBoxIsClustered.Click -= CheckBoxIsClustered_CheckedChanged;
		CheckBoxColumnStore.Click -= CheckBoxColumnStore_CheckedChanged;
		CheckBoxIsUnique.Click -= CheckBoxIsUnique_CheckedChanged;
		CheckBoxIsPrimaryKey.Click -= CheckBoxIsPrimaryKey_Click;
		TextBoxName.TextChanged -= TextBoxName_TextChanged;
		CheckBoxIsUniqueConstraint.Click -= CheckBoxIsUniqueConstraint_CheckedChanged;
		DataGridViewColumns.Loaded -= delegate
		{
			AdjustGridColumnWidths(DataGridViewColumns);
		};
		DataGridViewIncludeColumns.Loaded -= delegate
		{
			AdjustGridColumnWidths(DataGridViewIncludeColumns);
		};
		DataGridViewColumns.SizeChanged -= delegate
		{
			AdjustGridColumnWidths(DataGridViewColumns);
		};
		DataGridViewIncludeColumns.SizeChanged -= delegate
		{
			AdjustGridColumnWidths(DataGridViewIncludeColumns);
		};
		GroupBoxIndexIncludeColumns.IsVisibleChanged -= delegate
		{
			AdjustColumnSizesOnVisibility();
		};
		// The timer keeps running, but with no Tick handler it no longer refreshes the toolbar.
		_timer.Tick -= Timer_Tick;
	}

	protected override void RefreshView()
	{
		// The document must be set first, because RepairIndexes calls RepairIndex on it.
		SetCurrentDocument();
		// Repairing before binding means the list shows only indexes that survived the repair.
		RepairIndexes();
		SetUpBindings();
		BuildGrid();
		BuildToolBar();
	}

	private void SetCurrentDocument()
	{
		object selectedDocument = IdeManager.Instance.SelectedDocument;
		// The dynamic call binds CurrentInstance at run time; when the result is not a
		// DataModelDocument, DataModelDoc becomes null and RepairIndexes then removes nothing.
		DataModelDoc = ((dynamic)selectedDocument).CurrentInstance as DataModelDocument;
	}

	private void SetUpBindings()
	{
		// The flag stops the SelectionChanged event raised by the reselection below from calling
		// ShowIndex; ShowIndex is instead called once, explicitly.
		_modifiedByRefresh = true;
		_observableIndexList = new ObservableCollection<IndexViewModel>();
		Indexes.ForEach(delegate(Index index)
		{
			_observableIndexList.Add(new IndexViewModel(index));
		});
		IndexListBox.ItemsSource = _observableIndexList;
		IndexListBox.SelectedIndex = 0;
		ShowIndex();
		_modifiedByRefresh = false;
	}

	private void BuildGrid()
	{
		// Every layout field name becomes a combo box choice in both grids, so a column can only
		// name an existing field.
		List<string> items = DbLayout.DbFields.Select((DbLayoutField f) => f.Name).ToList();
		DataGridViewColumns.Columns.Clear();
		DataGridViewColumns.AddComboBoxColumn("Name", items, "Name");
		DataGridViewColumns.AddCheckBoxColumn("Is Descending", "IsDescending");
		DataGridViewColumns.Columns.ForEach(delegate(DataGridColumn col)
		{
			// Star widths share the space equally until AdjustGridColumnWidths replaces them with
			// pixel widths on load or resize.
			col.Width = new DataGridLength(1.0, DataGridLengthUnitType.Star);
		});
		DataGridViewIncludeColumns.Columns.Clear();
		DataGridViewIncludeColumns.AddComboBoxColumn("Name", items, "Name");
		DataGridViewIncludeColumns.Columns.ForEach(delegate(DataGridColumn col)
		{
			col.Width = new DataGridLength(1.0, DataGridLengthUnitType.Star);
		});
	}

	private void AdjustGridColumnWidths(SelmerelDataGridWpf grid)
	{
		// Runs at Render priority so that ActualWidth holds the size after layout. Example: a grid
		// 443 wide with two columns gives (443 − 43) / 2 = 200 per column; a grid 43 wide or
		// narrower is left unchanged, and MinWidth keeps each column at 100 or more.
		Dispatcher.InvokeAsync(delegate
		{
			double num = grid.ActualWidth - 43.0;
			if (num > 0.0)
			{
				double width = num / grid.Columns.Count;
				foreach (DataGridColumn column in grid.Columns)
				{
					column.Width = new DataGridLength(width, DataGridLengthUnitType.Pixel);
					column.MinWidth = 100.0;
				}
			}
		}, DispatcherPriority.Render);
	}

	private void AdjustColumnSizesOnVisibility()
	{
		Dispatcher.InvokeAsync(delegate
		{
			// With include columns hidden, the include column shrinks to its content and the
			// key-column grid takes the free width; otherwise the two share it equally.
			if (GroupBoxIndexIncludeColumns.Visibility == Visibility.Collapsed)
			{
				ColumnIndex.Width = new GridLength(1.0, GridUnitType.Star);
				ColumnInclude.Width = new GridLength(1.0, GridUnitType.Auto);
			}
			else
			{
				ColumnIndex.Width = new GridLength(1.0, GridUnitType.Star);
				ColumnInclude.Width = new GridLength(1.0, GridUnitType.Star);
			}
		}, DispatcherPriority.Render);
	}

	public void AutoGenerateIndexes()
	{
		try
		{
			// Generates indexes for this one table, named by its display name; an exception is
			// shown as a message and the list is still refreshed, selecting the last index.
			new DataModelIndexGenerator(DataModelDoc, DataModelDoc?.DimensionalModelSettings?.IndexOptions).BuildAutoIndexes(new List<string> { ((FlowItemDataBase)Action).DisplayName }, Action as DataModelItemDataEntityTable);
		}
		catch (Exception ex)
		{
			InfoBoxWPF.Show(ex.Message);
		}
		RefreshListBox(selectLastIndex: true);
	}

	public void DeleteIndex()
	{
		if (IndexListBox.SelectedIndex == -1)
		{
			return;
		}
		int selectedIndex = IndexListBox.SelectedIndex;
		// Reset before removing, so the next ShowIndex does not write the grid rows into the index
		// that moves into the removed position.
		_previousIndex = -1;
		Indexes.RemoveAt(IndexListBox.SelectedIndex);
		RefreshListBox();
		// Keeps the selection at the same position where possible. Example: with three indexes,
		// deleting the third leaves two, so position 2 becomes 1; deleting the only index leaves
		// nothing selected.
		if (selectedIndex >= IndexListBox.Items.Count && IndexListBox.Items.Count > 0)
		{
			selectedIndex = IndexListBox.Items.Count - 1;
		}
		if (selectedIndex < IndexListBox.Items.Count)
		{
			IndexListBox.SelectedItem = IndexListBox.Items[selectedIndex];
		}
	}

	public void AddIndex()
	{
		// The candidate is the table name plus "_Index" plus the current count, such as
		// "Sales_Index2" when Sales has two indexes; GetUniqueName gets a predicate that is true
		// when no index already has the name.
		string uniqueName = (TableInfo.Name + "_Index" + Indexes.Count).GetUniqueName((string name) => Indexes.All((Index item) => name != item.Name));
		Indexes.Add(new Index
		{
			Name = uniqueName,
			TableName = TableInfo.Name,
			Schema = TableInfo.Schema,
			TableSchema = TableInfo.Schema
		});
		RefreshListBox(selectLastIndex: true);
	}

	private void IndexListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
	{
		if (!_modifiedByRefresh)
		{
			ShowIndex();
		}
	}

	/// <summary>
	/// Delete removes the selected index unless it is the primary key constraint, in which case an
	/// error message is shown.
	/// </summary>
	private void IndexListBox_KeyDown(object sender, KeyEventArgs e)
	{
		if (!_modifiedByRefresh && e.Key == Key.Delete)
		{
			Index selectedIndex = SelectedIndex;
			if (selectedIndex != null && !selectedIndex.IsPrimaryKeyConstraint)
			{
				DeleteIndex();
			}
			else
			{
				InfoBoxWPF.ShowError(Selmerel.Localization.Localizable.Messages.CannotDeletePrimaryKeyIndex.Text);
			}
		}
	}

	private void ShowIndex()
	{
		_modifiedByRefresh = true;
		// The range check guards against the list box holding more items than Indexes, for example
		// right after a repair removed an index.
		if (IndexListBox.SelectedIndex != -1 && IndexListBox.SelectedIndex < Indexes.Count)
		{
			Index index = Indexes[IndexListBox.SelectedIndex];
			if (index == null)
			{
				HideControls();
				return;
			}
			DataModelItemDataEntityTable dataModelItemDataEntityTable = Action as DataModelItemDataEntityTable;
			// The column store option is offered only for entity tables whose provider is SQL
			// Server; RefreshColumnStoreUi also requires the box to be visible.
			if (dataModelItemDataEntityTable != null && dataModelItemDataEntityTable.DbInfo.DataProvider == DataProviderType.SqlServer)
			{
				CheckBoxColumnStore.Visibility = Visibility.Visible;
			}
			else
			{
				CheckBoxColumnStore.Visibility = Visibility.Collapsed;
			}
			GroupBoxIndexProperties.Visibility = Visibility.Visible;
			GroupBoxIndexProperties.IsEnabled = true;
			GroupBoxIndexColumns.Visibility = Visibility.Visible;
			GroupBoxIndexColumns.IsEnabled = true;
			DataGridViewColumns.IsHitTestVisible = true;
			DataGridViewIncludeColumns.IsHitTestVisible = true;
			GroupBoxIndexIncludeColumns.Visibility = Visibility.Visible;
			GroupBoxIndexIncludeColumns.IsEnabled = true;
			CheckBoxIsPrimaryKey.IsChecked = index.IsPrimaryKeyConstraint;
			// The primary key box appears only for the index that already is the primary key
			// constraint, so it can be cleared here but not set.
			CheckBoxIsPrimaryKey.Visibility = (index.IsPrimaryKeyConstraint ? Visibility.Visible : Visibility.Collapsed);
			LabelIndexSelect.Visibility = Visibility.Collapsed;
			// Writes the previous index back and loads this index's rows; it must run before the
			// visibility steps below, which read the check boxes.
			ShowGrid();
			RefreshColumnStoreUi();
			HandleUniqueConstraint(index);
			GroupBoxIndexIncludeColumns.Visibility = (CheckBoxIsClustered.IsChecked.GetValueOrDefault() ? Visibility.Collapsed : Visibility.Visible);
			// Recomputes both column group boxes from the clustered and column store boxes, so its
			// result is the final visibility.
			HandleColumnsVisibility();
		}
		else
		{
			GroupBoxIndexProperties.Visibility = Visibility.Collapsed;
			GroupBoxIndexColumns.Visibility = Visibility.Collapsed;
			GroupBoxIndexIncludeColumns.Visibility = Visibility.Collapsed;
			LabelIndexSelect.Visibility = Visibility.Visible;
		}
		// Applied after either branch, so a read-only item stays non-editable whatever index is
		// shown.
		if (IsReadOnly)
		{
			GroupBoxIndexProperties.IsEnabled = false;
			DataGridViewColumns.IsHitTestVisible = false;
			DataGridViewIncludeColumns.IsHitTestVisible = false;
		}
		_modifiedByRefresh = false;
	}

	private void ShowGrid()
	{
		InitializeCollections();
		BindDataToGrid();
	}

	private void InitializeCollections()
	{
		// The old collections must still be in place here, because SyncGridWithIndex reads them;
		// replacing them first would clear the previous index and refill it from empty lists.
		if (_previousIndex != -1)
		{
			SyncGridWithIndex(_previousIndex);
		}
		_observableIndexColumnList = new ObservableCollection<IndexColumnViewModel>();
		// New rows added by the user get their property handler here; rows loaded by
		// BindIndexColumnsToGrid are skipped by the flag and subscribed there instead.
		_observableIndexColumnList.CollectionChanged += _observableIndexColumnList_CollectionChanged;
		_observableIndexIncludeColumnList = new ObservableCollection<IncludeColumnViewModel>();
		_previousIndex = IndexListBox.SelectedIndex;
	}

	private void _observableIndexColumnList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
	{
		if (!_modifiedByRefresh && e.NewItems != null)
		{
			foreach (object current in e.NewItems)
			{
				((IndexColumnViewModel)current).PropertyChanged += IndexCol_PropertyChanged;
			}
		}
	}

	private void SyncGridWithIndex(int prevIdx)
	{
		// Positions past the end, for example after a repair or deletion shortened the list, are
		// ignored.
		if (prevIdx >= Indexes.Count)
		{
			return;
		}
		Index lastIndex = Indexes[prevIdx];
		lastIndex?.Columns.Clear();
		lastIndex?.IncludeColumns.Clear();
		// For the primary key constraint every primary key flag in the layout is cleared, then set
		// again below for each column kept, so the flags end up matching the index's columns.
		if (lastIndex?.IsPrimaryKeyConstraint ?? false)
		{
			ClearPrimaryKeys();
		}
		// Rows with blank names are dropped. Example: rows "Id", "" and "Date" give the index the
		// columns Id and Date.
		_observableIndexColumnList?.Where((IndexColumnViewModel item) => !string.IsNullOrWhiteSpace(item.Name)).ToList().ForEach(delegate(IndexColumnViewModel item)
		{
			IndexColumn indexColumn = new IndexColumn
			{
				ElementName = item.Name,
				Name = item.Name,
				IsDescending = item.IsDescending
			};
			lastIndex?.Columns.Add(indexColumn);
			if (lastIndex?.IsPrimaryKeyConstraint ?? false)
			{
				MakeElementPrimary(lastIndex, item.Name);
			}
		});
		_observableIndexIncludeColumnList?.Where((IncludeColumnViewModel item) => !string.IsNullOrWhiteSpace(item.Name)).ToList().ForEach(delegate(IncludeColumnViewModel item)
		{
			lastIndex?.IncludeColumns.Add(item.Name);
		});
		// Runs repair on the rebuilt index, which can remove indexes and shift later positions.
		RepairIndexes();
	}

	private void ClearPrimaryKeys()
	{
		foreach (DbLayoutField primaryKeyField in DbLayout.PrimaryKeyFields)
		{
			primaryKeyField.IsPrimaryKey = false;
		}
	}

	private void MakeElementPrimary(Index lastIndex, string elementName)
	{
		// Only the first field with a matching name is marked.
		foreach (BaseField field in DbLayout.Fields)
		{
			if (field.Name == elementName)
			{
				field.IsPrimaryKey = true;
				break;
			}
		}
	}

	private void BindDataToGrid()
	{
		// Cleared first so the grids show nothing when the binding steps below return early
		// because no index is selected.
		DataGridViewColumns.ItemsSource = null;
		DataGridViewIncludeColumns.ItemsSource = null;
		BindIndexColumnsToGrid();
		BindIncludeColumnsToGrid();
	}

	private void BindIndexColumnsToGrid()
	{
		// Only columns with an ElementName whose Name is a layout field are shown; columns
		// filtered out here are absent from the grid, so the next SyncGridWithIndex rebuild leaves
		// them out of the index.
		IEnumerable<IndexColumn> indexColumnList = SelectedIndex?.Columns.Where(FindIndexColumn);
		if (indexColumnList == null)
		{
			return;
		}
		_observableIndexColumnList?.Clear();
		foreach (IndexColumn item in indexColumnList)
		{
			IndexColumnViewModel indexColumnViewModel = new IndexColumnViewModel(item);
			_observableIndexColumnList?.Add(indexColumnViewModel);
			indexColumnViewModel.PropertyChanged += IndexCol_PropertyChanged;
		}
		DataGridViewColumns.ItemsSource = _observableIndexColumnList;
	}

	private void IndexCol_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
	{
		// Each edit to a key-column row rewrites the whole previous index from the grid.
		if (_previousIndex != -1 || !_modifiedByRefresh)
		{
			SyncGridWithIndex(_previousIndex);
		}
	}

	private void BindIncludeColumnsToGrid()
	{
		// Include columns are kept only when ContainsInDbColumn accepts the name.
		IEnumerable<string> indexIncludeColumns = SelectedIndex?.IncludeColumns?.Where(DbLayout.Fields.ContainsInDbColumn);
		if (indexIncludeColumns == null)
		{
			return;
		}
		_observableIndexIncludeColumnList?.Clear();
		foreach (string item in indexIncludeColumns)
		{
			_observableIndexIncludeColumnList?.Add(new IncludeColumnViewModel(item));
		}
		DataGridViewIncludeColumns.ItemsSource = _observableIndexIncludeColumnList;
	}

	private void RefreshListBox(bool selectLastIndex = false)
	{
		object selectedItem = IndexListBox.SelectedItem;
		// The view models are rebuilt in place from Indexes, keeping positions aligned after adds,
		// deletes and generation.
		_observableIndexList.Clear();
		Indexes.ForEach(delegate(Index index)
		{
			_observableIndexList.Add(new IndexViewModel(index));
		});
		if (Indexes.Count > 0)
		{
			IndexListBox.ItemsSource = _observableIndexList;
		}
		// selectLastIndex selects the newest entry after an add or generation; otherwise the
		// previous selection is restored when it is still found.
		if (selectLastIndex)
		{
			IndexListBox.SelectedIndex = IndexListBox.Items.Count - 1;
		}
		else if (Indexes.Contains<object>(selectedItem))
		{
			IndexListBox.SelectedItem = selectedItem;
		}
	}

	private void HideControls()
	{
		// Unlike the empty-selection branch of ShowIndex, this also hides the prompt label.
		GroupBoxIndexProperties.Visibility = Visibility.Collapsed;
		GroupBoxIndexColumns.Visibility = Visibility.Collapsed;
		GroupBoxIndexIncludeColumns.Visibility = Visibility.Collapsed;
		LabelIndexSelect.Visibility = Visibility.Collapsed;
	}

	private void HandleColumnsVisibility()
	{
		// Key columns are hidden only for a clustered column store index, whose key columns
		// RefreshColumnStoreColumns clears; include columns are hidden when either box is checked.
		// Both boxes must hold a value, as Value is read.
		GroupBoxIndexColumns.Visibility = ((!CheckBoxIsClustered.IsChecked.Value || !CheckBoxColumnStore.IsChecked.Value) ? Visibility.Visible : Visibility.Collapsed);
		GroupBoxIndexIncludeColumns.Visibility = ((CheckBoxIsClustered.IsChecked.Value || CheckBoxColumnStore.IsChecked.Value) ? Visibility.Collapsed : Visibility.Visible);
	}

	private bool FindIndexColumn(IndexColumn cols)
	{
		// The check is on ElementName being set, but the lookup is by Name.
		if (cols.ElementName != null)
		{
			return DbLayout.Fields.Contains(cols.Name);
		}
		return false;
	}

	private void RefreshColumnStoreUi()
	{
		// The check box state wins; the index's IsColumnStore is used only when the box is
		// indeterminate, and the box must be visible, which ShowIndex allows only for SQL Server
		// tables.
		if ((CheckBoxColumnStore.IsChecked ?? (SelectedIndex?.IsColumnStore ?? false)) && CheckBoxColumnStore.IsVisible)
		{
			GroupBoxIndexIncludeColumns.Visibility = Visibility.Collapsed;
			// Setting IsChecked from code raises no Click, so the Index flags are not changed by
			// these lines.
			CheckBoxIsPrimaryKey.IsChecked = false;
			CheckBoxIsPrimaryKey.IsEnabled = false;
			CheckBoxIsUnique.IsChecked = false;
			CheckBoxIsUnique.IsEnabled = false;
			CheckBoxIsUniqueConstraint.IsChecked = false;
			CheckBoxIsUniqueConstraint.IsEnabled = false;
		}
		else
		{
			GroupBoxIndexColumns.Visibility = Visibility.Visible;
			GroupBoxIndexIncludeColumns.Visibility = Visibility.Visible;
			CheckBoxIsPrimaryKey.IsEnabled = true;
			CheckBoxIsUnique.IsEnabled = true;
			CheckBoxIsUniqueConstraint.IsEnabled = true;
		}
	}

	private void HandleUniqueConstraint(Index index)
	{
		// A unique constraint implies uniqueness, so the unique box is checked and locked;
		// otherwise it is locked only for a clustered column store index.
		if (index.IsUniqueConstraint)
		{
			CheckBoxIsUnique.IsChecked = true;
			CheckBoxIsUnique.IsEnabled = false;
		}
		else
		{
			bool value = CheckBoxIsClustered.IsChecked.GetValueOrDefault();
			bool value2 = CheckBoxColumnStore.IsChecked.GetValueOrDefault();
			CheckBoxIsUnique.IsEnabled = !value || !value2;
		}
	}

	private void RepairIndexes()
	{
		// Iterates over a copy, because removing from Indexes while enumerating it directly would
		// break the loop.
		Index[] array = Indexes.ToArray();
		foreach (Index index in array)
		{
			// Only an explicit false removes the index; with no document the comparison is false
			// and every index is kept.
			if (DataModelDoc?.RepairIndex((DataModelItemDataEntityTable)Action, index) == false)
			{
				Indexes.Remove(index.Name, index.UniqueId);
			}
		}
	}

	private void CheckBoxIsUniqueConstraint_CheckedChanged(object sender, EventArgs e)
	{
		if (!_modifiedByRefresh && IndexListBox.SelectedIndex != -1)
		{
			Index index = Indexes[IndexListBox.SelectedIndex];
			if (index != null)
			{
				index.IsUniqueConstraint = CheckBoxIsUniqueConstraint.IsChecked.Value;
				HandleUniqueConstraint(index);
			}
		}
	}

	private void CheckBoxIsUnique_CheckedChanged(object sender, EventArgs e)
	{
		if (!_modifiedByRefresh && IndexListBox.SelectedIndex != -1)
		{
			Index index = Indexes[IndexListBox.SelectedIndex];
			if (index != null)
			{
				// The index's flag is set from the box only through this user Click, never from
				// code.
				index.IsUnique = CheckBoxIsUnique.IsChecked.Value;
			}
		}
	}

	private void CheckBoxIsClustered_CheckedChanged(object sender, EventArgs e)
	{
		if (!_modifiedByRefresh && IndexListBox.SelectedIndex != -1)
		{
			Index index = Indexes[IndexListBox.SelectedIndex];
			if (index != null)
			{
				index.IsClustered = CheckBoxIsClustered.IsChecked.Value;
				// Applying the column store rules after each change keeps the columns, the enabled
				// boxes and the group boxes in step with the new clustered flag.
				RefreshColumnStoreColumns(index);
				RefreshColumnStoreUi();
				HandleColumnsVisibility();
			}
		}
	}

	private static void RefreshColumnStoreColumns(Index index)
	{
		// A clustered column store index keeps no key columns, so its list is emptied.
		if (index.IsColumnStore && index.IsClustered)
		{
			index.Columns.Clear();
		}
	}

	private void CheckBoxColumnStore_CheckedChanged(object sender, EventArgs e)
	{
		if (!_modifiedByRefresh && IndexListBox.SelectedIndex != -1)
		{
			Index index = Indexes[IndexListBox.SelectedIndex];
			if (index == null)
			{
				return;
			}
			// Turning column store on while the primary key box is checked first asks through
			// ContinueRemovingPkFields; a No leaves the index unchanged.
			if (CheckBoxColumnStore.IsChecked.Value && CheckBoxIsPrimaryKey.IsChecked.GetValueOrDefault() && !ContinueRemovingPkFields(index))
			{
				return;
			}
			index.IsColumnStore = CheckBoxColumnStore.IsChecked.Value;
			RefreshColumnStoreColumns(index);
			RefreshColumnStoreUi();
			HandleColumnsVisibility();
		}
	}

	private bool ContinueRemovingPkFields(Index selectedItem)
	{
		// Collects the layout fields that are both primary keys and columns of this index.
		// Example: columns Id and Code with only Id a primary key give [Id].
		List<DbLayoutField> list = DbLayout.DbFields.Where((DbLayoutField o) => selectedItem.Columns.Any((IndexColumn col) => col?.Name == o?.Name) && o.IsPrimaryKey).ToList();
		// Without such fields or without the primary key constraint there is nothing to remove, so
		// it continues without asking.
		if (!list.Any() || !selectedItem.IsPrimaryKeyConstraint)
		{
			return true;
		}
		if (InfoBoxWPF.ShowYesNo(Selmerel.Localization.Localizable.Messages.DeletingPrimaryKeyIndexWillMakeTheFieldsNonPrimaryDoYouWantToContinue.Text) != MessageBoxResult.Yes)
		{
			return false;
		}
		// After a Yes the fields stop being primary keys before the caller changes the index.
		foreach (DbLayoutField item in list)
		{
			item.IsPrimaryKey = false;
		}
		return true;
	}

	private void CheckBoxIsPrimaryKey_Click(object sender, RoutedEventArgs e)
	{
		Index index = Indexes[IndexListBox.SelectedIndex];
		if (index != null)
		{
			// Clearing the box asks first; on No the box is reset to the index's current flag and
			// nothing changes.
			if (CheckBoxIsPrimaryKey.IsChecked == false && !ContinueRemovingPkFields(index))
			{
				CheckBoxIsPrimaryKey.IsChecked = index.IsPrimaryKeyConstraint;
				return;
			}
			index.IsPrimaryKeyConstraint = CheckBoxIsPrimaryKey.IsChecked.GetValueOrDefault();
			if (index.IsPrimaryKeyConstraint)
			{
				// Making the index the primary key rebuilds its columns from the grid and marks
				// the matching fields as primary keys.
				UpdateColumns();
			}
		}
	}

	private void TextBoxName_TextChanged(object sender, TextChangedEventArgs e)
	{
		// Empty text is ignored, so the list entry keeps its last non-empty name.
		if (!string.IsNullOrEmpty(TextBoxName.Text) && IndexListBox.SelectedIndex >= 0)
		{
			_observableIndexList[IndexListBox.SelectedIndex]?.Name = TextBoxName.Text;
		}
	}

	private void UpdateColumns()
	{
		Index selectedIndex = SelectedIndex;
		if (selectedIndex == null)
		{
			return;
		}
		selectedIndex.Columns.Clear();
		if (selectedIndex.IsPrimaryKeyConstraint)
		{
			DbLayout.DbFields.ForEach(delegate(DbLayoutField o)
			{
				o.IsPrimaryKey = false;
			});
		}
		// Reads the grid's Items rather than the view-model list; the type test skips the new-row
		// placeholder and other non-row items, and blank names are skipped too.
		foreach (object item in DataGridViewColumns.Items)
		{
			if (!(item is IndexColumnViewModel indexColumnViewModel) || string.IsNullOrWhiteSpace(indexColumnViewModel.Name))
			{
				continue;
			}
			IndexColumn indexColumn = new IndexColumn
			{
				ElementName = indexColumnViewModel.Name,
				Name = indexColumnViewModel.Name,
				IsDescending = indexColumnViewModel.IsDescending
			};
			selectedIndex.Columns.Add(indexColumn);
			// All flags were cleared above, so this picks the first matching field that has not
			// yet been marked in this pass.
			DbLayoutField dbLayoutField = DbLayout.DbFields.FirstOrDefault((DbLayoutField f) => f.Name == indexColumn.Name && !f.IsPrimaryKey);
			if (selectedIndex.IsPrimaryKeyConstraint && dbLayoutField != null)
			{
				dbLayoutField.IsPrimaryKey = true;
			}
		}
	}
}
