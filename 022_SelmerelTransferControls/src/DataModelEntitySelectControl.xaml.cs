/*
 * Shows data-model entity-table actions in a checkbox grid and reports which ones are ticked.
 * Setting Actions keeps only the entity-table actions and wraps each in an ItemActionSelection. It
 * then rebuilds the grid columns and fills a DataTable whose column names match the grid's bound
 * property names. The grid edits that table, so SelectedActions and UnselectedActions read ticks
 * from the table rows. The staging-area subclass copies those ticks back onto the wrapped actions
 * by unique id in UpdateData.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Interaction logic for DataModelEntitySelectControlWPF.xaml
    /// </summary>
    public partial class DataModelEntitySelectControlWPF : BaseControlWithGridAndSearchBoxWPF
    {
        /// <summary>
        /// These names are shared by the DataTable columns and the grid's DataPropertyName
        /// bindings; the SelectedActions setter spells the Selected and Name values as literals, so
        /// renaming them means changing that setter too.
        /// </summary>
        public const string SELECTFIELD = "Selected";
        public const string IDFIELD = "UniqueId";
        public const string ACTIONNAMEFIELD = "Name";
        public const string SCHEMAFIELD = "Schema";

        public IEnumerable<FlowDocumentItemAction> Actions
        {
            set
            {
                // The order matters: _actionSelections is filled before the table is built from
                // it, and the grid columns are rebuilt before View is replaced, so the bound
                // columns already exist when BindEntities runs.
                _actionSelections =
                        ConvertToActionSelections(Core.XmlConverter.CloneWithXmlSerialization(value, false));
                BuildGrid();
                DataTable = CreateDataTableFromEntities(_actionSelections);
                View     = DataTable.AsDataView();
                 
                BindEntities();
            }
        }

        /// <summary>
        /// Builds one row per selection in collection order, with columns typed bool, string,
        /// string, string; the Selected cell starts from each entry's flag, and an empty collection
        /// gives a table with the four columns and no rows.
        /// </summary>
        private DataTable CreateDataTableFromEntities(ObservableCollection<ItemActionSelection> entityActions)
        {
            var table = new DataTable();

            table.Columns.Add(SELECTFIELD, typeof(bool));
            table.Columns.Add(IDFIELD, typeof(string));
            table.Columns.Add(ACTIONNAMEFIELD, typeof(string));
            table.Columns.Add(SCHEMAFIELD, typeof(string));

            foreach (var action in entityActions)
            {
                var row = table.NewRow();
                row[SELECTFIELD] = action.Selected;
                row[IDFIELD] = action.UniqueId;
                row[ACTIONNAMEFIELD] = action.Name;
                row[SCHEMAFIELD] = action.Schema;

                table.Rows.Add(row);
            }

            return table;
        }

        /// <summary>
        /// Reads ticks from the table rows rather than from _actionSelections and returns names, so
        /// two ticked actions sharing a name both add it; rows (true, "A"), (false, "B"), (true,
        /// "C") give ["A", "C"].
        /// </summary>
        public List<string> SelectedActions
        {
            get
            {
                return View.Table.Rows
                .Cast<DataRow>()
                .Where(row => (bool) row[SELECTFIELD])
                .Select(row => row[ACTIONNAMEFIELD].ToString())
                .ToList();
            }
            // Ticks exactly the rows whose Name is in value and unticks every other row, so value
            // must not be null; only the table changes here, and _actionSelections picks the ticks
            // up later through UpdateData in the subclass.
            set
            {
                foreach (DataRow row in View.Table.Rows)
                {
                    row["Selected"] = value.Contains(row["Name"].ToString());
                }
            }
        }

        /// <summary>
        /// Complement of SelectedActions over the same rows; a name shared by a ticked and an
        /// unticked row appears in both lists.
        /// </summary>
        public List<string> UnselectedActions
        {
            get
            {
                return View.Table.Rows
                    .Cast<DataRow>()
                    .Where(row => !(bool) row[SELECTFIELD])
                    .Select(row => row[ACTIONNAMEFIELD].ToString())
                    .ToList();
            }
        }

        /// <summary>
        /// Filled only by the Actions setter; the subclass looks entries up here by UniqueId.
        /// </summary>
        protected ObservableCollection<ItemActionSelection> _actionSelections = new ObservableCollection<ItemActionSelection>();

        public DataModelEntitySelectControlWPF()
        {
            InitializeComponent();

            // The base class works through SearchBox and GridView, so both point at the
            // XAML-created controls before ConfigureSearchBox runs.
            SearchBox = searchBox;
            GridView  = entitySelectGrid;
            
            ConfigureSearchBox();

            // AddDelegates and RemoveDelegates are paired with the control entering and leaving
            // the visual tree, so a control that is unloaded and loaded again goes through the
            // pair again.
            Loaded += DataModelEntitySelectControlWPF_Loaded;
            Unloaded += DataModelEntitySelectControlWPF_Unloaded;
         
			// Lets the XAML bind to this control's own properties.
			DataContext = this;
		}

        private void DataModelEntitySelectControlWPF_Unloaded(object sender, RoutedEventArgs e)
        {
			RemoveDelegates();
		}

        private void DataModelEntitySelectControlWPF_Loaded(object sender, RoutedEventArgs e)
        {
			AddDelegates();
		}

        protected override void BuildGrid()
        {
            // Clearing first keeps repeated Actions assignments from stacking columns, and turning
            // off auto-generation keeps the table's own columns from being added a second time.
            GridView.Columns.Clear();
            GridView.AutoGenerateColumns = false;
            GridView.RowHeight           = 24;

            //Select column. Bool value.
            GridView.Columns.Add(GridView.CreateCheckBoxHeaderColumn(SELECTFIELD));

            //Action Id column. hidden.
            GridView.Columns.Add(GridView.CreateAdvancedTextBoxColumn(new ColumnData
            {
                HeaderText = IDFIELD, DataPropertyName = IDFIELD, Visible = false
            }));
            // Name column
            GridView.Columns.Add(
                GridView.CreateAdvancedTextBoxColumn(new ColumnData
                    {HeaderText = ACTIONNAMEFIELD, DataPropertyName = ACTIONNAMEFIELD}));

            // Schema column
            GridView.Columns.Add(
                GridView.CreateAdvancedTextBoxColumn(new ColumnData
                    {HeaderText = SCHEMAFIELD, DataPropertyName = SCHEMAFIELD}));
        }

        /// <summary>
        /// Keeps only actions whose ItemData is a DataModelItemDataEntityTable, so other actions
        /// never reach the grid or the selection lists; an empty input gives an empty collection.
        /// </summary>
        private static ObservableCollection<ItemActionSelection> ConvertToActionSelections(
            IEnumerable<FlowDocumentItemAction> actions)
        {
            return new ObservableCollection<ItemActionSelection>(
                actions
                    .Where(action => action.ItemData is DataModelItemDataEntityTable)
                    .Select(action => new ItemActionSelection(action))
                    .ToList());
        }
    }

    public class DataModelStagingAreaEntitySelectControlWPF : DataModelEntitySelectControlWPF
    {
        /// <summary>
        /// Returns null when no entry has the id, which UpdateData treats as a row to skip.
        /// </summary>
        private ItemActionSelection GetActionSelectionWithId(Guid id)
        {
          return  _actionSelections.FirstOrDefault(x => x.UniqueId == id);
        }
        /// <summary>
        /// Copies grid selection back onto the matching _actionSelections entries by UniqueId. Grid
        /// items are DataRowView rows of the bound table; any other item is skipped.
        /// </summary>
        protected override bool UpdateData()
        {
            for (int i = 0; i < entitySelectGrid.Items.Count; i++)
            {
                var rowView = entitySelectGrid.Items[i] as DataRowView;
                if (rowView == null) continue;

                // The id cell is read as text and parsed back to a Guid; a value that is not a
                // Guid makes Guid.Parse throw.
                Guid actionId = Guid.Parse(rowView[IDFIELD].ToString());

                ItemActionSelection actionSelection = GetActionSelectionWithId(actionId);

                if (actionSelection!= null)
                {
                    actionSelection.Selected = (bool) rowView[SELECTFIELD];
                }
            }
          
            // The result comes from the table's ticks, so it is true when at least one row is
            // ticked.
            return SelectedActions.Any();
        }
    }

    /// <summary>
    /// Wraps one action for selection; Name and UniqueId read and write the wrapped action
    /// directly, so setting them changes the action itself.
    /// </summary>
    public class ItemActionSelection : IHasUniqueId, INamed, System.ComponentModel.INotifyPropertyChanged
    {
        private bool _selected;

        public bool Selected
        {
            get => _selected;
            set
            {
                // Only a real change raises PropertyChanged, so repeated writes of the same value
                // notify nothing.
                if (_selected != value)
                {
                    _selected = value;
                    OnPropertyChanged();
                }
            }
        }


        public FlowDocumentItemAction Action { get; }
        public TableInfo TableInfo { get; }

        /// <summary>
        /// Falls back to the localized Unknown text when the action had no entity-table data or its
        /// TableInfo is null.
        /// </summary>
        public string Schema => TableInfo?.Schema ?? Strings.Unknown;

        public Guid UniqueId
        {
            get => Action.UniqueId;
            set => Action.UniqueId = value;
        }

        public ItemActionSelection(FlowDocumentItemAction action)
        {
            Action = action;
            
            if (action.ItemData is DataModelItemDataEntityTable table)
            {
                TableInfo = table.TableInfo;
            }
        }

        public string Name
        {
            get => Action.Name;
            set => Action.Name = value;
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns false and raises nothing when the default comparer finds the values equal;
        /// otherwise it stores the value and notifies under the caller's member name.
        /// </summary>
        protected bool SetField<T>(ref T field, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
