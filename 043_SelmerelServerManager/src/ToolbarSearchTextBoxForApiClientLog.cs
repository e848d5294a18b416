/*
 * Adds the API log search box to the toolbar. Every change of its value copies the text into
 * ApiClientLogFilter.SearchText and reapplies the filter, with exceptions passed to
 * ServerCommandBase.HandleServerException. SetEnabled enables the box only while
 * ServerInfoProvider reports a current server.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.WrapperContainers.Commands;

namespace Selmerel.ServerManager;

public class ToolbarSearchTextBoxForApiClientLog : UiBarTextBoxCommand, IToolbarControl
{
    #region Fields  
    private readonly ApiClientLogToolbarSearchTextBox _toolbarSearchTextBox;

    #endregion

    #region Constructor

    public ToolbarSearchTextBoxForApiClientLog(ApiClientLogListControlWPF apiLogListControl): base("ApiLog", "ApiLogSearchBox", "Api Log Search")
    {
        _toolbarSearchTextBox = new ApiClientLogToolbarSearchTextBox(this);
        ApiLogListControl = apiLogListControl;

        Category = "ApiLog";
        Text = Localizable.Menu.SearchServerEvents;

        ControlValueChanged += ToolbarSearchTextBoxForApiLogs_ControlValueChanged;

        ToolTipEnabled = true;
        ToolTipText = "Search Api Logs";
    }

    #endregion

    #region Properties
    private ApiClientLogListControlWPF ApiLogListControl { get; }
    /// <summary>
    /// Returns the command object made in the constructor; setting it throws.
    /// </summary>
    public override ICommand Command
    {
        get => _toolbarSearchTextBox;
        set => throw new NotSupportedException();
    }

    #endregion

    #region Methods

    public void SetEnabled()
    {
        Enabled = ServerInfoProvider.IsServerUp();
    }

    private async void ToolbarSearchTextBoxForApiLogs_ControlValueChanged(object sender, EventArgs e)
    {
        try 
        {
            // The text is stored before the await so the filter request reads the new value; an
            // empty box sets an empty search text.
            ApiLogListControl.ApiClientLogFilter.SearchText = ControlValue;
            await ApiLogListControl.ApplyFilterAsync(true);
        }
        catch (Exception ex)
        {
            ServerCommandBase.HandleServerException(ex);
        }

    }
    #endregion
}
