namespace JaldaLin
{
    public class SelmerelNavigation
    {
        /// <summary>
        /// Resolved from SelmerelContainer on every access; nothing is cached here.
        /// </summary>
        public static ISelmerelNavigation Current => SelmerelContainer.Current.Resolve<ISelmerelNavigation>();
    }
}
