/// <summary>
/// Maps four toolbar names to (Row, Column) grid slots, e.g. UserToolBar at row 1, column 2.
/// </summary>
public static class ToolbarConstantsHelpers
{
    public static Dictionary<string, (int Row, int Column)> ToolbarPositions = new()
    {
        { "Main Menu", (0, 1) },
        { "TransferToolBar", (1, 0) },
        { "UserToolBar", (1, 2) },
        { "NotificationsToolBar", (1, 3) },
    };
}
