using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces.Commands;

namespace Selmerel.ServerManager;

/// <summary>
/// Label command shown beside the DisplayLogs combo box
/// </summary>
public class DisplayLogTypeLabel : ToolBarLabelCommand
{
    #region Constructor

    /// <summary>
    /// Label only; it carries no action and only sits beside the log type combo.
    /// </summary>
    public DisplayLogTypeLabel() : base("ApiLog", "Show Logs:", Localizable.Menu.DisplayLogs, -1)
    { }

    #endregion
}

/// <summary>
/// Command that represents a drop-down list box for displaying API logs.
/// </summary>
public class ApiClientLogToolbarLogTypeCombo : ServerCommandBase
{
    #region Fields

    private readonly ISelmerelBarComboBoxCommand _barComboBoxCommand;

    #endregion

    #region Constructor

    public ApiClientLogToolbarLogTypeCombo(ISelmerelBarComboBoxCommand barComboBox)
    {
        _barComboBoxCommand = barComboBox;
    }
    #endregion
}
