namespace JaldaLin
{
    /// <summary>
    /// Marks a page that SelmerelNavigation can push.
    /// </summary>
    public interface ISelmerelPage
    {
    }
}
