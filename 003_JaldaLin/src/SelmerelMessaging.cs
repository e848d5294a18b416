namespace JaldaLin
{
    public class SelmerelMessaging
    {
		/// <summary>
		/// Resolved from SelmerelContainer on every access; nothing is cached here.
		/// </summary>
		public static ISelmerelMessaging Current => SelmerelContainer.Current.Resolve<ISelmerelMessaging>();
    }
}
