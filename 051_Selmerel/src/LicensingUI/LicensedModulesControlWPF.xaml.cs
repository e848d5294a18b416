/*
 * Lists each packaged add-on module with its license status, and lets the user sort the list by
 * clicking column headers. Rows are built when the control loads, outside the designer, by reading
 * module names from PackageAddons and asking the client's license manager whether each feature is
 * enabled. A header click resolves a property name and a direction, then sorts the collection's
 * default view. The last clicked header and direction are kept, so repeated clicks on the same
 * column flip the order.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.ComponentModel;
using Selmerel.Core;
using Selmerel.Packaging;
using Selmerel.WindowsControls;
using GridViewColumnHeader = System.Windows.Controls.GridViewColumnHeader;
namespace Selmerel.LicensingUI
{
    public partial class LicensedModulesControlWPF : UserControl
    {
        /// <summary>
        /// Together with _lastDirection, this holds the previous sort so GetSortDirection can
        /// toggle it; it stays null until the first sortable header is clicked.
        /// </summary>
        private GridViewColumnHeader _lastHeaderClicked;
        private ListSortDirection _lastDirection;

        public LicensedModulesControlWPF()
        {
            InitializeComponent();
            Addons = [];
            // The list view is bound to this exact collection instance, so assigning a new
            // collection to Addons later would not reach the view.
            listViewModules.ItemsSource = Addons;

            Loaded += OnLoad;
        }

        public ObservableCollection<AddonInfo> Addons { get; set; }

        private void OnLoad(object sender, RoutedEventArgs e)
        {
            // Skipped in the designer, so no license lookups run at design time.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                FillLicense();
            }
        }

        private void FillLicense()
        {
            // Cleared first so that a repeated Loaded event rebuilds the rows instead of appending
            // duplicates.
            Addons.Clear();

            var packaging = new PackageAddons();

            var list = packaging.Addons.Select(i => i.ModuleName).ToList();

            foreach (var item in list)
            {
                // The QA module is never listed.
                if (item == "QA")
                {
                    continue;
                }

                var status = JaldaLinContext.Client.LicenseManager.IsFeatureEnabled(item) ? "Licensed" : "Disabled";
                var ai = new AddonInfo();
                ai.AddonName = item;
                ai.Status = status;
                Addons.Add(ai);
            }
        }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            if (sender is not GridViewColumnHeader headerClicked)
            {
                return;
            }

            var sortBy = GetSortProperty(headerClicked);

            if (sortBy == null)
            {
                return;
            }

            var direction = GetSortDirection(headerClicked);

            ApplySorting(sortBy, direction);

            _lastHeaderClicked = headerClicked;
            _lastDirection = direction;
        }

        private string GetSortProperty(GridViewColumnHeader headerClicked)
        {
            string sortBy;

            // Matches the header's displayed text, so it must stay in step with the XAML headers;
            // the returned names must equal AddonInfo property names for SortDescription to find
            // them, and any other header yields null and is ignored by the caller without updating
            // the saved sort state.
            switch (headerClicked.Content.ToString())
            {
                case "Addons":
                    sortBy = "AddonName";
                    break;
                case "Status":
                    sortBy = "Status";
                    break;
                default:
                    sortBy = null;
                    break;
            }

            return sortBy;
        }

        private ListSortDirection GetSortDirection(GridViewColumnHeader headerClicked)
        {
            // Gives ascending for a new column or after a descending sort, and descending only
            // when the same header is clicked again after an ascending sort. Example: clicking
            // Status three times gives ascending, descending, ascending; the first click is
            // ascending because _lastHeaderClicked is still null.
            if (_lastHeaderClicked != headerClicked || _lastDirection != ListSortDirection.Ascending)
            {
                return ListSortDirection.Ascending;
            }

            return ListSortDirection.Descending;
        }

        private void ApplySorting(string sortBy, ListSortDirection direction)
        {
            // Sorting the default view reorders only the display; the order of items inside Addons
            // itself is left unchanged.
            var dataView = CollectionViewSource.GetDefaultView(listViewModules.ItemsSource);
            dataView.SortDescriptions.Clear();
            dataView.SortDescriptions.Add(new SortDescription(sortBy, direction));
            dataView.Refresh();
        }
    }
}
