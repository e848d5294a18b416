/*
 * Drives the API client log date range drop-down, filling it from the DateRangeType descriptions.
 * When the user changes the selection, it writes the matching range into the list control's
 * ApiClientLogFilter and reapplies the filter. Choosing the custom range opens a date dialog:
 * accepting stores UTC from and to dates and pauses auto refresh, while cancelling restores the
 * previously selected entry. The _ModifiedByRefresh flag marks selection changes made by code so
 * the change handler skips them, and _previousIndex remembers the last settled selection for the
 * cancel path.
 */
using Selmerel.IDE;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.ServerManager.Controls;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WrapperContainers.Commands;
using Selmerel.UserInterface.WPFWrappers.Commands;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.ServerManager;

public class ToolBarButtonDateRangeComboForApiClientLog : UiBarComboBoxCommand, IToolbarControl
{
    #region Fields  

    private readonly ApiClientLogToolbarDateRangeCombo _toolBarDateRangeCombo;
    /// <summary>
    /// True while code itself sets SelectedIndex; the change handler then only records the index
    /// and applies no filter.
    /// </summary>
    bool _ModifiedByRefresh = false;
    /// <summary>
    /// Holds the index selected before the current user change; the cancel path reads it and each
    /// handler run updates it at the end.
    /// </summary>
    int _previousIndex = 0;
    #endregion

    #region Constructor

    public ToolBarButtonDateRangeComboForApiClientLog(ApiClientLogListControlWPF apiLogListControl) : base("ApiLog", "DateRange", Localizable.Menu.DateRange)
    {
        _toolBarDateRangeCombo = new ApiClientLogToolbarDateRangeCombo(this);
        ApiLogListControl = apiLogListControl;

        Style = SelmerelBarComboBoxCommandStyle.DropDownList;
        SelectedIndexChanged += combo_SelectedIndexChanged;
        ToolTipEnabled = true;
        ToolTipText = Localizable.Menu.DateRange;

        FillCombo();
    }

    #endregion

    #region Properties
    private ApiClientLogListControlWPF ApiLogListControl { get; }
    public override ICommand Command
    {
        get => _toolBarDateRangeCombo;
        set => throw new NotSupportedException();
    }
    #endregion

    #region Methods

    public void SetEnabled()
    {
        Enabled = ServerInfoProvider.IsServerUp();
    }

    void FillCombo()
    {
        foreach (string type in EnumProcessor.GetDescriptions(typeof(DateRangeType)))
            Items.Add(type);

        // Selecting the first entry under the flag gives a default without sending a filter
        // request during construction.
        _ModifiedByRefresh = true;
        SelectedIndex = 0;
        _ModifiedByRefresh = false;
    }

    #endregion

    #region Events handling

    async void combo_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            if (_ModifiedByRefresh)
            {
                _previousIndex = SelectedIndex;
                return;
            }

            // This runs before _previousIndex is updated, so a cancelled custom dialog still sees
            // the index that was selected before this change.
            PopulateCustomDateRangeData((ISelmerelBarComboBoxCommand)sender);
            _previousIndex = SelectedIndex;
            
            // This is reached after a cancelled dialog too, so the filter is reapplied with the
            // restored range.
            await ApiLogListControl.ApplyFilterAsync(true);
        }
        catch (Exception ex)
        {
            ServerCommandBase.HandleServerException(ex);
        }
    }

    private void PopulateCustomDateRangeData(ISelmerelBarComboBoxCommand comboBox)
    {
        GetDateFromDateType(comboBox);

        if (ApiLogListControl.ApiClientLogFilter.DataRange == DateRangeType.CustomRange)
        {
            var customDateRange = SetDateFields();
            var result = customDateRange.ShowDialog();
            DialogResultAction(result, customDateRange, comboBox);
        }
        else
        {
            ResetToFromDate();
        }
    }

    private void GetDateFromDateType(ISelmerelBarComboBoxCommand comboBox)
    {
        var dateTypeSelected = comboBox.SelectedItem?.ToString();

        // Set DateRange based on key
        ApiLogListControl.ApiClientLogFilter.DataRange = GetEnumDateRange(dateTypeSelected);
    }

    private void ResetToFromDate()
    {
        ApiLogListControl.ApiClientLogFilter.FromDate =
            ApiLogListControl.ApiClientLogFilter.ToDate = null;
    }

    /// <summary>
    /// previous is the index that was selected before the current selection, so on cancel the
    /// combo returns to it.
    /// </summary>
    private void DialogResultAction(bool? result, FormCustomDateRangeFilterWPF customDateRange,
        ISelmerelBarComboBoxCommand combo)
    {
        int previous = _previousIndex;
        if (result == true)
        {
            ApiLogListControl.PauseAutoRefresh();
            SetCustomDateFields(customDateRange);
        }
        else
        {
            _ModifiedByRefresh = true;
            // Trace: with entry 1 selected, picking the custom range and cancelling reads
            // Items[1], sets DataRange from it, clears both dates and reselects index 1 under the
            // flag.
            ResetCustomDate(combo, previous);
            _ModifiedByRefresh = false;
        }
    }

    private void ResetCustomDate(ISelmerelBarComboBoxCommand combo, int previous)
    {
        var description = combo.Items[previous].ToString();
        ApiLogListControl.ApiClientLogFilter.DataRange = GetEnumDateRange(description);
        ResetToFromDate();
        SelectedIndex = previous;
    }

    private DateRangeType GetEnumDateRange(string description)
    {
        return (DateRangeType)EnumProcessor.GetValueForDescription(typeof(DateRangeType), description);
    }

    private void SetCustomDateFields(FormCustomDateRangeFilterWPF customDateRange)
    {
        ApiLogListControl.ApiClientLogFilter.FromDate = customDateRange.StartDate.ToUniversalTimeWithMinMaxCheck();
        ApiLogListControl.ApiClientLogFilter.ToDate = GetToCustomDate(customDateRange);
    }

    private DateTime? GetToCustomDate(FormCustomDateRangeFilterWPF customDateRange)
    {
        // If the chosen end date is today's date, the current time is used; otherwise the day is
        // extended to 23:59:59, so an end date at midnight covers that whole day before conversion
        // to UTC.
        return customDateRange.EndDate == DateTime.Now.Date ? DateTime.Now.ToUniversalTimeWithMinMaxCheck() : customDateRange.EndDate.AddHours(23).AddMinutes(59).AddSeconds(59).ToUniversalTimeWithMinMaxCheck();
    }

    private FormCustomDateRangeFilterWPF SetDateFields()
    {
        var customDateRange = new FormCustomDateRangeFilterWPF { WindowStartupLocation = WindowStartupLocation.CenterScreen };

        // These lines pre-fill the filter with the dialog's initial dates; accepting overwrites
        // them with UTC values and cancelling clears them.
        ApiLogListControl.ApiClientLogFilter.FromDate = customDateRange.StartDate;
        ApiLogListControl.ApiClientLogFilter.ToDate = customDateRange.EndDate;

        return customDateRange;
    }

    /// <summary>
    /// Selects the entry for the given range without applying a filter; if its description is not
    /// in the list, the selection stays as it was.
    /// </summary>
    public void Reset(DateRangeType dateRange)
    {
        _ModifiedByRefresh = true;
        string description = EnumProcessor.GetDescription(typeof(DateRangeType), dateRange);
        if (Items.Contains(description))
        {
            SelectedIndex = Items.IndexOf(description);
        }

        _ModifiedByRefresh = false;
    }

    /// <summary>
    /// Works like the public Reset, but on the combo passed in; the flag it sets belongs to this
    /// instance.
    /// </summary>
    internal void Reset(WPFBarComboBoxCommand dateRangeCombocommand, DateRangeType dateRange)
    {
        _ModifiedByRefresh = true;
        string description = EnumProcessor.GetDescription(typeof(DateRangeType), dateRange);
        if (dateRangeCombocommand.Items.Contains(description))
        {
            dateRangeCombocommand.SelectedIndex = dateRangeCombocommand.Items.IndexOf(description);
        }

        _ModifiedByRefresh = false;
    }
    #endregion
}
