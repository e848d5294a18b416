/*
 * Defines three asynchronous toolbar commands for the API client log list: a refresh that
 * reapplies the current filter, and moves to the bottom and to the top of the list. Each command
 * reads the list through the inherited ApiClientLogListControl. Any exception from the awaited
 * work goes to ServerCommandBaseWPF.HandleServerException instead of escaping. The two scroll
 * commands first check whether a filter or search is active; if one is, they ask the user a yes/no
 * question, and answering No cancels the scroll.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Windows.Media;

namespace Selmerel.ServerManager;

/// <summary>
/// Command to refresh Api Logs
/// </summary>
public class ApiClientLogCommandRefresh : ApiClientLogCommandBase
{
    public ApiClientLogCommandRefresh()
    {
        Descriptor = Localizable.Commands.ApiLogCommandRefresh;
        ToolbarImage = IconManager.GetImage(Localizable.Images.Refresh16);
        IsAsync = true;
    }

    public override bool Enabled
    {
        get
        {
            ApiClientLogListControlWPF apiClientLogListControl = ApiClientLogListControl;
            // The property pattern is false for a null control, so the command is enabled only
            // when a list exists and its auto refresh is switched off.
            return apiClientLogListControl is { IsAutoRefreshOn: false };
        }
    }

    public override bool PopupEnabled => Enabled;

    protected override async Task PerformAsync()
    {
        try
        {
            await ApiClientLogListControl.ApplyFilterAsync(true); // Apply filter instead of refreshing the list
        }
        catch (Exception ex)
        {
            ServerCommandBaseWPF.HandleServerException(ex);
        }
    }
}


/// <summary>
/// Command to scroll to end of Api Log
/// </summary>
public class ApiClientLogCommandScrollToBottom : ApiClientLogCommandBase
{
    public ApiClientLogCommandScrollToBottom()
    {
        Descriptor = Localizable.Commands.ApiLogCommandScrollToBottom;
        ImageSource img = IconManager.GetImage("Next16");
        MenuImage = img;
        ToolbarImage = img;
        IsAsync = true;
    }

    public override bool Enabled => ApiClientLogListControl != null && !IsServerDown();

    public override bool PopupEnabled => Enabled;

    protected override async Task PerformAsync()
    {
        try
        {
            // Returning here leaves the list and its filters as they are; a Yes answer falls
            // through to the scroll.
            if (IsFilterApplied())
            {
                return;
            }

            await ApiClientLogListControl.ScrollToBottom();
        }
        catch (Exception ex)
        {
            ServerCommandBaseWPF.HandleServerException(ex);
        }
    }

    private bool IsFilterApplied()
    {
        // The && short-circuits, so the yes/no box appears only when a filter or search is
        // actually applied.
        return ApiClientLogListControl.IsFilterOrSearchApplied && IsNoForInfoBox();
    }

    private bool IsNoForInfoBox()
    {
        // Any result other than No counts as agreement and lets the scroll go ahead.
        return InfoBoxWPF.ShowYesNo(Localizable.Controls.ApiLogMsg_ResetAllFilters_Yes_No_text) == System.Windows.MessageBoxResult.No;
    }
}

/// <summary>
/// Command to scroll to beginning of Api Log
/// </summary>
public class ApiClientLogCommandScrollToTop : ApiClientLogCommandBase
{
    public ApiClientLogCommandScrollToTop()
    {
        Descriptor = Localizable.Commands.ApiLogCommandScrollToTop;
        ImageSource img = IconManager.GetImage("Previous16");
        MenuImage = img;
        ToolbarImage = img;
        IsAsync = true;
    }

    public override bool Enabled => ApiClientLogListControl != null && !IsServerDown();

    public override bool PopupEnabled => Enabled;

    protected override async Task PerformAsync()
    {
        try
        {
            // This is the same check as in the bottom command: an active filter or search triggers
            // the prompt, and No stops here.
            if (IsFilterApplied())
            {
                return;
            }

            await ApiClientLogListControl.ScrollToTop();
        }
        catch (Exception ex)
        {
            ServerCommandBaseWPF.HandleServerException(ex);
        }
    }
    
    private bool IsFilterApplied()
    {
        return ApiClientLogListControl.IsFilterOrSearchApplied && IsNoForInfoBox();
    }

    private bool IsNoForInfoBox()
    {
        return InfoBoxWPF.ShowYesNo(Localizable.Controls.ApiLogMsg_ResetAllFilters_Yes_No_text) == System.Windows.MessageBoxResult.No;
    }
}
