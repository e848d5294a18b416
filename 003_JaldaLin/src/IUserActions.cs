namespace JaldaLin
{
    /// <summary>
    /// Marks a set of actions the app offers to outside callers (the local control interface,
    /// connection and test commands).
    /// </summary>
    public interface IUserActions
    {
    }
}
