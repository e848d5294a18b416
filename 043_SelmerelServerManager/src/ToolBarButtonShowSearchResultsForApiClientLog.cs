/*
 * Adds the Go button to the API client log toolbar. A click reapplies the list control's current
 * filter, so search text and combo choices already stored in ApiClientLogFilter take effect.
 * SetEnabled turns the button on only while the current server reports a name, and exceptions from
 * the filter request go to ServerCommandBase.HandleServerException.
 */
using Selmerel.IDE;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.UserInterface.EventHandlers;
using Selmerel.UserInterface.WrapperContainers.Commands;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager;

public class ToolbarButtonShowSearchResultsForApiClientLog : UiBarButtonCommand, IToolbarControl
{
    #region Fields  

    private readonly ApiClientLogToolbarButtonSearchResults _toolbarButtonShowResults;
    /// <summary>
    /// The property is public and settable, so the list this button filters can be replaced after
    /// construction.
    /// </summary>
    public ApiClientLogListControlWPF ApiClientLogListControl { get; set; }

    #endregion

    #region Constructor

    public ToolbarButtonShowSearchResultsForApiClientLog(ApiClientLogListControlWPF apiClientLogListControl) : base("ApiLog", "ShowSearch", Localizable.Menu.Go, -1)
    {
        _toolbarButtonShowResults = new ApiClientLogToolbarButtonSearchResults(this);
        Category = "ApiLog";
        Text = Localizable.Menu.Go;
        Image = IconManager.GetImage("SearchResults");
        Click += ToolbarButtonShowSearchResultsForApiLogs_Click;
        ToolTipEnabled = true;
        ToolTipText = Localizable.Menu.ShowSearchResults;
        ApiClientLogListControl = apiClientLogListControl;
    }

    #endregion

    #region Properties

    /// <summary>
    /// The command object is fixed at construction; assigning another one throws
    /// NotSupportedException.
    /// </summary>
    public override ICommand Command
    {
        get => _toolbarButtonShowResults;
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
    private async void ToolbarButtonShowSearchResultsForApiLogs_Click(object sender, SelmerelBarCommandLinkEventArgs e)
    {
        try
        {
            await ApiClientLogListControl.ApplyFilterAsync(true);
        }
        catch (Exception ex)
        {
            ServerCommandBase.HandleServerException(ex);
        }
    }

    #endregion
}
