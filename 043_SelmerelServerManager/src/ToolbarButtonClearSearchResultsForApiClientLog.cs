/*
 * Adds the clear-search button to the API client log toolbar. A click clears the filter's search
 * text and the search box, returns the date range and log type combos to their first entries, and
 * reapplies the filter. The button reaches those toolbar controls through public fields, which the
 * code assembling the toolbar must set before the first click. If one is still null, the resulting
 * exception goes to HandleServerException.
 */
using Selmerel.IDE;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.UserInterface.EventHandlers;
using Selmerel.UserInterface.WrapperContainers.Commands;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager;

public class ToolbarButtonClearSearchResultsForApiClientLog : UiBarButtonCommand, IToolbarControl
{
    #region Fields  

    private readonly ApiClientLogToolbarButtonClearResults _toolbarButtonClearResults;
    private ApiClientLogListControlWPF ApiClientLogListControl { get; }
    public ToolBarButtonDateRangeComboForApiClientLog toolBarButtonDateRangeCombo;
    public ToolbarSearchTextBoxForApiClientLog ToolbarSearchTextBoxForApiClientLog;
    public ToolBarButtonLogTypeComboForApiClientLog ToolBarButtonLogTypeCombo;
    #endregion

    #region Constructor

    public ToolbarButtonClearSearchResultsForApiClientLog(ApiClientLogListControlWPF apiClientLogListControl) : base("ApiLog", "ClearSearch", Localizable.Menu.Go, -1)
    {
        _toolbarButtonClearResults = new ApiClientLogToolbarButtonClearResults(this);
        Category = "ApiLog";
        Text = Localizable.Menu.ClearSearchResults;
        Image = IconManager.GetImage(Localizable.Images.clearSearch);
        Click += ToolbarButtonClearSearchResultsForApiLogs_Click;
        ToolTipEnabled = true;
        ToolTipText = Localizable.Menu.ClearSearchResults;
        ApiClientLogListControl = apiClientLogListControl;
    }

    #endregion

    #region Properties

    public override ICommand Command
    {
        get => _toolbarButtonClearResults;
        set => throw new NotSupportedException();
    }

    #endregion

    #region Methods

    public void SetEnabled()
    {
        Enabled = ServerInfoProvider.IsServerUp();
    }

    #endregion

    #region Events handling
    private async void ToolbarButtonClearSearchResultsForApiLogs_Click(object sender,
        SelmerelBarCommandLinkEventArgs e)
    {
        try
        {
            // Nothing happens when the search text is empty and the range is All, so a click in
            // that state sends no request.
            if (NoFilterApplied())
            {
                return;
            }

            // Both the filter's stored text and the visible box are cleared, so they agree before
            // the filter is reapplied.
            ApiClientLogListControl.ApiClientLogFilter.SearchText = String.Empty;
            ToolbarSearchTextBoxForApiClientLog.ControlValue = String.Empty;
            toolBarButtonDateRangeCombo.SelectedIndex = 0;
            ToolBarButtonLogTypeCombo.SelectedIndex = 0;

            await ApiClientLogListControl.ApplyFilterAsync(true);
        }
        catch (Exception ex)
        {
            ServerCommandBase.HandleServerException(ex);
        }
    }

    #endregion

    private bool NoFilterApplied()
    {
        // A null search text counts as empty here.
        return String.IsNullOrEmpty(ApiClientLogListControl.ApiClientLogFilter.SearchText) &&
               ApiClientLogListControl.ApiClientLogFilter.DataRange == DateRangeType.All;
    }
}
