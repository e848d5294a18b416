/*
 * Toolbar combo box that lets a view pick a date range from the descriptions of DateRangeType,
 * pushes the choice into an IHasDateRangeComboOnToolbar, and then asks it to reapply its filter.
 * Index changes made by the code itself are wrapped in _ModifiedByRefresh so the change handler
 * ignores them. Choosing the custom range opens a dialog for start and end dates; cancelling it
 * restores the previous range and index without filtering.
 */
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.ServerManager.Controls;
using System;
using TimeZone = System.TimeZone;
using System.Windows.Forms;


namespace Selmerel.ServerManager
{
    public class ToolBarButtonGenericDateRangeCombo : BarComboBoxCommand
    {
        /// <summary>
        /// True while the code itself sets SelectedIndex, so combo_SelectedIndexChanged returns at
        /// once instead of reapplying the filter.
        /// </summary>
        private bool _ModifiedByRefresh;

        public ToolBarButtonGenericDateRangeCombo(IHasDateRangeComboOnToolbar hasDateRange)
            : base(@"DateRange", "Date Range", Selmerel.Localization.Localizable.Menu.DateRange, -1)
        {
            HasDateRange = hasDateRange;
            Style = BarComboBoxCommandStyle.DropDownList;
            SelectedIndexChanged += combo_SelectedIndexChanged;
            ToolTipEnabled = true;
            this.ToolTipText = Localizable.Menu.DateRange;
            FillCombo();
        }

        private IHasDateRangeComboOnToolbar HasDateRange { get; set; }

        private void FillCombo()
        {
            var dates = EnumProcessor.GetDescriptions(typeof(DateRangeType));
            foreach (var s in dates)
            {
                Items.Add(s);
            }

            _ModifiedByRefresh = true;
            // Starts on the first description without triggering a filter run during construction.
            SelectedIndex = 0;
            _ModifiedByRefresh = false;
        }

        private async void combo_SelectedIndexChanged(object sender, EventArgs e)
        {

            try
            {
                if (_ModifiedByRefresh)
                {
                    return;
                }

                var combo = (BarComboBoxCommand)sender;

                // The current range is cast to int here and later reused as the combo index when
                // the custom-range dialog is cancelled.
                var previousIndex = (int)HasDateRange.DateRange;

                // The selected item's text is mapped back to its enum value through its
                // description.
                HasDateRange.DateRange = (DateRangeType)EnumProcessor.GetValueForDescription(typeof(DateRangeType), combo.Items[combo.SelectedIndex].ToString());

                if (HasDateRange.DateRange == DateRangeType.CustomRange)
                {
                    var dlg = new FormCustomDateRangeFilterWPF
                    {
                        WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen
                    };

                    // The dates are set only when the dialog is confirmed, so a cancelled dialog
                    // leaves the previous values.
                    if (dlg.ShowDialog() == true)
                    {
                        HasDateRange.FromDate = dlg.StartDate;
                        // An end date of today becomes the current time via
                        // ToUniversalTimeWithMinMaxCheck; any other end date is pushed to the last
                        // second of that day, e.g. picking the 3rd gives the 3rd at 23:59:59.
                        HasDateRange.ToDate = dlg.EndDate.Date == DateTime.Now.Date ? DateTime.Now.ToUniversalTimeWithMinMaxCheck() :
                                                        dlg.EndDate.Date.AddHours(23).AddMinutes(59).AddSeconds(59);
                        // The end-of-day branch always has minute 59, so only the today branch can
                        // pass this check and be converted to local time.
                        if (HasDateRange.ToDate.Minute < 59)
                        {
                            HasDateRange.ToDate = TimeZone.CurrentTimeZone.ToLocalTime(HasDateRange.ToDate);
                        }
                    }
                    else
                    {
                        HasDateRange.DateRange = (DateRangeType)previousIndex;
                        _ModifiedByRefresh = true;
                        SelectedIndex = previousIndex;
                        _ModifiedByRefresh = false;
                        return;
                    }
                }

                // Reached for every non-custom choice and for a confirmed custom range.
                await HasDateRange.ApplyFilterAsync();
            }
            catch (Exception exc)
            {
                ServerCommandBase.HandleServerException(exc);
            }

        }
    }
}
