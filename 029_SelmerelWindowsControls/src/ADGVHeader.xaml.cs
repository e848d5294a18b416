/*
 * Column header control for the advanced grid that shows a caption and an icon, where the icon
 * reflects the sort and filter state held in the embedded FilterMenu. The constructor subscribes
 * to the menu's FilterChanged and SortChanged events, so each change recomputes MenuIcon, whose
 * setter raises PropertyChanged for XAML bindings. Sort and filter strings and the active types
 * are not stored here; each read goes straight to FilterMenu, and the clear methods forward to it.
 * CellBehavior is kept locally and only read when the icon is recomputed, so assigning it does not
 * refresh the icon by itself.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.UserInterface;
using Selmerel.UserInterface.WPFWrappers.Helper;
using System.ComponentModel;
using System;
using System.Runtime.CompilerServices;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Interaction logic for ADGVHeader.xaml
    /// </summary>
    public partial class ADGVHeader : BaseUserControlWPF, INotifyPropertyChanged
    {
        /// <summary>
        /// Handlers are attached before the first SetFilterIcon call, so the header starts with an
        /// icon and then follows every later filter or sort change of its menu.
        /// </summary>
        public ADGVHeader()
        {
            InitializeComponent();
            FilterMenu.FilterChanged += FilterMenu_FilterChanged;
            FilterMenu.SortChanged += FilterMenu_SortChanged;
            SetFilterIcon();
        }

        private void FilterMenu_SortChanged(object sender, EventArgs e)
        {
            SetFilterIcon();
        }

        private void FilterMenu_FilterChanged(object sender, EventArgs e)
        {
            SetFilterIcon();
        }

        /// <summary>
        /// Picks the header icon from the cell behavior, the active filter and the active sort.
        /// With SortingStandartGlyph or DisabledHidden the icon always stays AddFilter.
        /// </summary>
        private void SetFilterIcon()
        {
            // AddFilter is the fallback, kept when the behavior skips the icon logic or when the
            // sort type matches none of the cases.
            SelmerelDynamicImage img = Properties.Resources.AddFilter.ToWpfImage();
            if (CellBehavior != AdgvColumnHeaderCellBehavior.SortingStandartGlyph
                && CellBehavior != AdgvColumnHeaderCellBehavior.DisabledHidden)
            {
                // The Sorting behavior, or no active filter, picks the plain sort icons; otherwise
                // the filter variants are used. Example: SortingFiltering with an active filter
                // and DESC passes both outer checks, fails this one, and ends on FilterDESC.
                if (_cellBehavior == AdgvColumnHeaderCellBehavior.Sorting || ActiveFilterType == ADGVFilterType.None)
                    switch (ActiveSortType)
                    {
                        case ADGVSortType.ASC:
                            img = Properties.Resources.ASC.ToWpfImage();
                            break;
                        case ADGVSortType.DESC:
                            img = Properties.Resources.DESC.ToWpfImage();
                            break;
                        case ADGVSortType.None:
                            img = Properties.Resources.AddFilter.ToWpfImage();
                            break;
                    }
                else
                    switch (ActiveSortType)
                    {
                        case ADGVSortType.ASC:
                            img = Properties.Resources.FilterASC.ToWpfImage();
                            break;
                        case ADGVSortType.DESC:
                            img = Properties.Resources.FilterDESC.ToWpfImage();
                            break;
                        case ADGVSortType.None:
                            img = Properties.Resources.Filter.ToWpfImage();
                            break;
                    }
            }
            // Assigning through the property instead of the field is what raises PropertyChanged
            // so the bound image updates.
            MenuIcon = img;
        }

        /// <summary>
        /// Only forwards to the menu; the icon changes only if the menu then raises SortChanged.
        /// </summary>
        public void ClearSorting(bool fireEvent = false)
        {
            FilterMenu.ClearSorting(fireEvent);
        }

        public void ClearFilter(bool fireEvent = false)
        {
            FilterMenu.ClearFilter(fireEvent);
        }

        private string text;
        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                OnPropertyChanged("Text");
            }
        }

        private SelmerelDynamicImage menuIcon;
        public SelmerelDynamicImage MenuIcon
        {
            get { return menuIcon; }
            set
            {
                menuIcon = value;
                OnPropertyChanged("MenuIcon");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ADGVSortType ActiveSortType => FilterMenu.ActiveSortType;

        public ADGVFilterType ActiveFilterType => FilterMenu.ActiveFilterType;

        public string SortString => FilterMenu.SortString;

        public string FilterString => FilterMenu.FilterString;

        /// <summary>
        /// Set by the owning grid when it builds the header; the grid reads Data.DataPropertyName
        /// to track this column's sort and filter order.
        /// </summary>
        public ColumnData Data { get; set; }

        public DataGridColumn Column { get; set; }

        private AdgvColumnHeaderCellBehavior _cellBehavior;
        public AdgvColumnHeaderCellBehavior CellBehavior
        {
            get => _cellBehavior;
            set
            {
                // An equal value is ignored; a new value is only stored and shows in the icon at
                // the next filter or sort change.
                if (value == CellBehavior) return;
                _cellBehavior = value;
            }
        }

        public ADGVFilterMenuDateTimeGrouping DateTimeGrouping
        {
            get => FilterMenu.DateTimeGrouping;
            set
            {
                // Writes through to FilterMenu only when the value differs, so the menu sees no
                // redundant assignment.
                if (DateTimeGrouping != value) FilterMenu.DateTimeGrouping = value;
            }
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
