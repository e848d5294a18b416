namespace Selmerel.QueryEditor;

/// <summary>
/// Messages tab of the query results: the log control with the query message context menu.
/// </summary>
public class LogControlMessages : LogControlBaseWPF
{
    public LogControlMessages()
    {
        PopupMenuName = "QueryMessageContextMenu";
    }
}
