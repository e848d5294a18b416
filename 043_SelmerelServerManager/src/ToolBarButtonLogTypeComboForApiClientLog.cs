/*
 * Drives the API client log type drop-down, which lists the ApiLogType descriptions. When the user
 * changes the selection, it stores the matching ApiLogType in the list control's
 * ApiClientLogFilter.LogType and reapplies the filter. The _ModifiedByRefresh flag marks
 * selections made by code, such as the initial default and the Reset methods, so those changes
 * send no filter request.
 */
using Selmerel.IDE;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Server;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WrapperContainers.Commands;
using Selmerel.UserInterface.WPFWrappers.Commands;

namespace Selmerel.ServerManager;

public class ToolBarButtonLogTypeComboForApiClientLog : UiBarComboBoxCommand, IToolbarControl
{
    #region Fields  

    private readonly ApiClientLogToolbarLogTypeCombo _toolBarDateRangeCombo;
    /// <summary>
    /// This is set only around selection changes made by code; while it is true the change handler
    /// returns at once.
    /// </summary>
    bool _ModifiedByRefresh = false;
    #endregion

    #region Constructor

    public ToolBarButtonLogTypeComboForApiClientLog(ApiClientLogListControlWPF apiLogListControl) : base("ApiLog", "DisplayLogs", Localizable.Menu.DisplayLogs)
    {
        _toolBarDateRangeCombo = new ApiClientLogToolbarLogTypeCombo(this);
        ApiLogListControl = apiLogListControl;

        Style = SelmerelBarComboBoxCommandStyle.DropDownList;
        SelectedIndexChanged += combo_SelectedIndexChanged;
        ToolTipEnabled = true;
        ToolTipText = Localizable.Menu.DisplayLogs;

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
        foreach (string type in EnumProcessor.GetDescriptions(typeof(ApiLogType)))
            Items.Add(type);

        // Choosing the first type under the flag gives a default selection without a filter
        // request at construction.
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
                return;
            }

            // The selected text is mapped back to its enum value through EnumProcessor, so the
            // list items must stay the exact ApiLogType descriptions.
            GetCurrentDisplayLogCombo((ISelmerelBarComboBoxCommand)sender);

            await ApiLogListControl.ApplyFilterAsync(true);
        }
        catch (Exception ex)
        {
            ServerCommandBase.HandleServerException(ex);
        }
    }

    private void GetCurrentDisplayLogCombo(ISelmerelBarComboBoxCommand comboBox)
    {
        var selectedDisplayLogCombo = comboBox.SelectedItem?.ToString();

        // Set LogType based on the type of logs to be displayed
        ApiLogListControl.ApiClientLogFilter.LogType = GetEnumDisplayLogs(selectedDisplayLogCombo);
    }

    private ApiLogType GetEnumDisplayLogs(string description)
    {
        return (ApiLogType)EnumProcessor.GetValueForDescription(typeof(ApiLogType), description);
    }

    /// <summary>
    /// Shows the given log type without reapplying the filter; an unknown description leaves the
    /// current selection in place.
    /// </summary>
    public void Reset(ApiLogType displayApiLog)
    {
        _ModifiedByRefresh = true;
        string description = EnumProcessor.GetDescription(typeof(ApiLogType), displayApiLog);
        if (Items.Contains(description))
        {
            SelectedIndex = Items.IndexOf(description);
        }

        _ModifiedByRefresh = false;
    }

    /// <summary>
    /// Acts on the combo passed in rather than this one, while still guarding with this instance's
    /// flag.
    /// </summary>
    internal void Reset(WPFBarComboBoxCommand displayApiLogsCombocommand, ApiLogType displayApiLog)
    {
        _ModifiedByRefresh = true;
        string description = EnumProcessor.GetDescription(typeof(ApiLogType), displayApiLog);
        if (displayApiLogsCombocommand.Items.Contains(description))
        {
            displayApiLogsCombocommand.SelectedIndex = displayApiLogsCombocommand.Items.IndexOf(description);
        }

        _ModifiedByRefresh = false;
    }

    #endregion


}
