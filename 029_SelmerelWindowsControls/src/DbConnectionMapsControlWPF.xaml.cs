/*
 * Shows a grid of database connection maps, each with an original connection and an optional
 * replacement, and edits the selected replacement in connectionInfoControl. Selecting a row opens
 * the editor when the map has a replacement and hides it otherwise; AddMap creates a replacement
 * with the original's provider and opens it, RemoveMap drops it. A DispatcherTimer, started in the
 * constructor, copies the editor's DatabaseInfo back into _CurrentMap on each tick and refreshes
 * the toolbar's enabled state.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.UserInterface.Interfaces.BarControls;

namespace Selmerel.WindowsControls;

/// <summary>
/// Interaction logic for DbConnectionMapsControlWPF.xaml
/// </summary>
public partial class DbConnectionMapsControlWPF : BaseUserControlWPF, ICleanable
{
    /// <summary>
    /// The map whose replacement is being edited; set by row selection and by EditMap, and read on
    /// each timer tick.
    /// </summary>
    protected DatabaseInfoMap _CurrentMap;
    private readonly DispatcherTimer Timer = new DispatcherTimer();
    private DatabaseInfoMapCollection _DbConnectionMaps;
    private ISelmerelToolBar _toolBar;

    public DbConnectionMapsControlWPF()
    {
        // InitializeComponent must run first, since BuildGrid and the handler wiring use
        // dataGridView from the XAML.
        InitializeComponent();
        BuildGrid();
        BuildToolbar();

        Timer.Start();
        Timer.Tick += Timer_Tick;
        dataGridView.CurrentCellChanged += dataGridView_CurrentCellChanged;
    }

    public DatabaseInfoMapCollection DbConnectionMaps
    {
        get => _DbConnectionMaps;
        set
        {
            // Setting the collection refills the grid from scratch; null leaves it empty.
            _DbConnectionMaps = value;
            RefreshView();
        }
    }

    public void Clean()
    {
        Timer.Stop();
        Timer.Tick += Timer_Tick;
    }

    private void dataGridView_CurrentCellChanged(object sender, EventArgs e)
    {
        PerformCellChangedAction();
    }

    protected virtual void PerformCellChangedAction()
    {
        if (dataGridView.SelectedItems.Count == 0)
        {
            return;
        }

        // Only the first selected row is used; the map is remembered in _CurrentMap even when it
        // has no replacement.
        var map = dataGridView.SelectedItems[0] as DatabaseInfoMap;

        if (map.NewInfo != null)
        {
            EditMap(map);
        }
        else
        {
            connectionInfoControl.CurrentInstance = null;
            connectionInfoControl.Visibility = System.Windows.Visibility.Hidden;
        }

        _CurrentMap = map;
    }

    protected void RefreshGrid()
    {
    }

    private void RefreshView()
    {
        FillGrid();
    }

    internal virtual void AddMap(DatabaseInfoMap map)
    {
        // The replacement starts with the original's provider and CreateNewTable setting, so the
        // editor, whose provider combo EditMap disables, stays on that provider.
        map.NewInfo = new DatabaseInfo
        {
            DataProvider = map.CurrentInfo.DataProvider,
            CreateNewTable = map.CurrentInfo.CreateNewTable
        };
        EditMap(map);
    }

    internal void RemoveMap(DatabaseInfoMap map)
    {
        map.NewInfo = null;
        // Hiding the editor also stops RefreshNewConnectionInfo, which checks IsVisible, from
        // writing the editor's data back into the cleared map.
        connectionInfoControl.CurrentInstance = null;
        connectionInfoControl.Visibility = System.Windows.Visibility.Hidden;
        RefreshGrid();
    }

    internal virtual bool? EditMap(DatabaseInfoMap map)
    {
        // The filter holds only the replacement's provider, so the recently used list and the
        // editor are limited to that one provider type.
        var filter = new List<DataProviderType>();
        filter.Add(map.NewInfo.DataProvider);
        connectionInfoControl.DataProviderTypeFilter = filter;
        connectionInfoControl.RecentlyUsed = new List<DataSource>(DefaultManager.RetrieveRecentDataSources(filter));
        // The editor works on a DataSource built from NewInfo; RefreshNewConnectionInfo copies its
        // DatabaseInfo back into the map on each timer tick.
        connectionInfoControl.CurrentInstance = new DataSource(map.NewInfo);
        connectionInfoControl.Visibility = System.Windows.Visibility.Visible;

        connectionInfoControl.DisableProviderTypeCombo = true;
        connectionInfoControl.AskForDatabaseName = true;
        connectionInfoControl.ShowSchema = true;

        _CurrentMap = map;

        RefreshGrid();
        return true;
    }

    protected virtual void RefreshNewConnectionInfo()
    {
        if (_CurrentMap != null && connectionInfoControl.IsVisible)
        {
            // CreateNewTable is saved before the editor's DatabaseInfo replaces NewInfo and put
            // back after, so the map keeps its own setting whatever the editor returns.
            var createTable = _CurrentMap.NewInfo.CreateNewTable;
            _CurrentMap.NewInfo = connectionInfoControl.CurrentInstance.DatabaseInfo;
            _CurrentMap.NewInfo.CreateNewTable = createTable;
        }
    }

    private void FillGrid()
    {
        // Rows are added to Items directly, so each refill clears them first.
        dataGridView.Items.Clear();
        if (DbConnectionMaps == null)
        {
            return;
        }

        foreach (var map in DbConnectionMaps)
        {
            dataGridView.Items.Add(map);
        }
    }

    private static readonly string ORIGINAL = Localizable.Strings.OriginalConnection;
    private static readonly string REPLACEMENT = Localizable.Strings.ReplacementConnection;

    private void BuildGrid()
    {
        // A binding with no Path passes the whole row's DatabaseInfoMap to the converter, which
        // picks the original (false) or replacement (true) side.
        var txtOriginalNameColumn = new DataGridTextColumn
        {
            Header = ORIGINAL,
            Binding = new Binding { Mode = BindingMode.OneWay, Converter = new MapDetailConverter(false) },
            IsReadOnly = true,
            Width = 250
        };

        var txtReplacementNameColumn = new DataGridTextColumn
        {
            Header = REPLACEMENT,
            Binding = new Binding { Mode = BindingMode.OneWay, Converter = new MapDetailConverter(true) },
            IsReadOnly = true,
            Width = 250
        };

        dataGridView.Columns.Add(txtOriginalNameColumn);
        dataGridView.Columns.Add(txtReplacementNameColumn);
    }

    /// <summary>
    /// DatabaseInfoMap holds its connections in fields, which a binding cannot read, so each cell
    /// takes the map itself and shows GetDetail(true) of the original or the replacement.
    /// </summary>
    private class MapDetailConverter : IValueConverter
    {
        private readonly bool _Replacement;

        public MapDetailConverter(bool replacement)
        {
            _Replacement = replacement;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var map = value as DatabaseInfoMap;
            var info = _Replacement ? map?.NewInfo : map?.CurrentInfo;
            // A null map or a missing side, such as a map without a replacement, shows as an empty
            // cell.
            return info != null ? info.GetDetail(true) : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The columns bind one way and are read only, so no value is written back.
            throw new NotSupportedException();
        }
    }

    private void BuildToolbar()
    {
        var builder = new DbConnectionMapControlToolbarBuilderWPF
        {
            Control = this
        };

        builder.BuildToolbar(_toolBar);
    }

    private void Timer_Tick(object sender, EventArgs e)
    {
        // A DispatcherTimer ticks on the dispatcher that created it, so the toolbar and editor can
        // be touched directly here.
        IdeManager.Instance.RefreshEnabledDisabled(_toolBar.CommandLinks);
        RefreshNewConnectionInfo();
        RefreshGrid();
    }

    #region ILocalizable Members

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();
        _toolBar.Text = Localizable.Controls.DbConnectionMapsControl_toolBar_Text;
        labelDatabaseConnectionDescription.Content = Localizable.Controls.DbConnectionMapsControl_labelDatabaseConnectionDescription_Text;
    }

    #endregion
}
