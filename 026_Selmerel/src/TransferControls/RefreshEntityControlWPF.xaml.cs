/*
 * Shows a read-only OK/Cancel dialog that lists the given tables by type, schema and name and asks
 * whether to refresh entities that already exist. The constructor builds the grid columns first,
 * then stores the table list and binds a copy of it, and finally makes the grid read-only and sets
 * the refresh icon.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Selmerel.Core;
using Selmerel.BaseControls;
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Interaction logic for RefreshEntityControlWPF.xaml
    /// </summary>
    public partial class RefreshEntityControlWPF :OKCancelDialogFormWPF
    {
        /// <summary>
        /// Set once in the constructor; BindEntities reads it, so it must be assigned before that
        /// call.
        /// </summary>
        private readonly TableInfoList selectedTables;

        public RefreshEntityControlWPF(TableInfoList _SelectedTables)
        {
            InitializeComponent();

            BuildGrid();
            selectedTables = _SelectedTables;
            BindEntities();

            entityGrid.IsReadOnly = true;
            Icon = IconManager.GetIcon(Localization.Localizable.Images.Refresh16);
        }

        public void BuildGrid()
        {
            // Columns are defined by hand so that only these three properties show, in this order.
            entityGrid.AutoGenerateColumns = false;

            var colType = new DataGridTextColumn();
            var colSchema = new DataGridTextColumn();
            var colName = new DataGridTextColumn();

            colType.Header = Localization.Localizable.Strings.Type;
            colType.Binding = new Binding("TableType");
            // Each column has a star width of 1.0, so the three columns split the grid width
            // equally, one third each.
            colType.Width = new DataGridLength(1.0, DataGridLengthUnitType.Star);

            colSchema.Header = Localization.Localizable.Strings.Schema;
            colSchema.Binding = new Binding("Schema");
            colSchema.IsReadOnly = true;
            colSchema.Width = new DataGridLength(1.0, DataGridLengthUnitType.Star);

            colName.Header = Localization.Localizable.Strings.Name1;
            colName.Binding = new Binding("Name");
            colName.IsReadOnly = true;
            colName.Width = new DataGridLength(1.0, DataGridLengthUnitType.Star);

            entityGrid.Columns.Add(colType);
            entityGrid.Columns.Add(colSchema);
            entityGrid.Columns.Add(colName);
        }

        void BindEntities()
        {
            // The grid binds to a new ObservableCollection filled from the list, so later changes
            // to the list do not reach the grid.
            var entities = new ObservableCollection<TableInfo>(selectedTables);
            entityGrid.ItemsSource = entities;
        }

         protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            // The prompt text is set after the base class has localized the other strings.
            label1.Content = Localization.Localizable.Messages.FollowingEntitiesP0AlreadyExist_DoYouWantToRefreshTheseEntities.Text;
        }
    }
}
