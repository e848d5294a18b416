/*
 * Defines the command objects behind the API client log toolbar's search button, date range combo,
 * search box and clear button. Each one receives the toolbar wrapper that creates it and keeps it
 * in a read-only field. The wrappers in turn hand these objects out through their Command
 * property.
 */
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces.Commands;

namespace Selmerel.ServerManager;

public class ApiClientLogToolbarButtonSearchResults : ServerCommandBase
{
    #region Fields

    private readonly ISelmerelBarButtonCommand _barButtonCommand;

    #endregion

    #region Constructor

    public ApiClientLogToolbarButtonSearchResults(ISelmerelBarButtonCommand barButtonCommand)
    {
        _barButtonCommand = barButtonCommand;
    }

    #endregion

    #region Methods

    /// <summary>
    /// The body is empty, so running the command does nothing by itself; filtering happens in the
    /// owning button's click handler.
    /// </summary>
    protected override void Perform()
    {
    }

    #endregion
}

public class ApiClientLogToolbarDateRangeCombo : ServerCommandBase
{
    #region Fields

    private readonly ISelmerelBarComboBoxCommand _barComboBoxCommand;

    #endregion

    #region Constructor

    public ApiClientLogToolbarDateRangeCombo(ISelmerelBarComboBoxCommand barComboBox)
    {
        _barComboBoxCommand = barComboBox;
    }
    #endregion
}

/// <summary>
/// Command that represents the search text box for API logs
/// </summary>
public class ApiClientLogToolbarSearchTextBox : ServerCommandBase
{
    #region Fields

    private readonly ISelmerelBarTextBoxCommand _barTextBoxCommand;

    #endregion

    #region Constructor

    public ApiClientLogToolbarSearchTextBox(ISelmerelBarTextBoxCommand barTextBox)
    {
        _barTextBoxCommand = barTextBox;
    }
    #endregion
}

/// <summary>
/// Command that represents a button for clearing search results
/// </summary>
public class ApiClientLogToolbarButtonClearResults : ServerCommandBase
{
    #region Fields

    private readonly ISelmerelBarButtonCommand _barButtonCommand;

    #endregion

    #region Constructor

    public ApiClientLogToolbarButtonClearResults(ISelmerelBarButtonCommand barButtonCommand)
    {
        _barButtonCommand = barButtonCommand;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Like the search command's Perform, this is empty; the clearing is done by the owning
    /// button's click handler.
    /// </summary>
    protected override void Perform()
    {
    }

    #endregion
}
