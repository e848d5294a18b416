namespace JaldaLin
{
    /// <summary>
    /// Marks a page or popup that needs the app in the foreground; navigation closes it when the
    /// app goes to the background.
    /// </summary>
    public interface INavigationForegroundRequiredElement
    {
    }
}
