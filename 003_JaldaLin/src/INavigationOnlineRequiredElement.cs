namespace JaldaLin
{
    /// <summary>
    /// Marks a page or popup that needs the bridge online; navigation closes it when the app goes
    /// offline.
    /// </summary>
    public interface INavigationOnlineRequiredElement
    {
    }
}
