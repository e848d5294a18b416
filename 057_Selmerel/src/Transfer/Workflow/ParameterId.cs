namespace Selmerel.Transfer
{
    /// <summary>
    /// Ids of parameters that the task data lists in a fixed order; the id is the display order.
    /// </summary>
    public enum ParameterId
    {
        DBInfo_Root = 1,
        FilePath,
        SQLCommandText
    }
}
