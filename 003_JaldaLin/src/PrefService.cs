/*
 * Resolves the preference store from the container on each access.
 */
namespace JaldaLin
{
    public static class PrefService
    {
        public static IPrefService Current => SelmerelContainer.Current.Resolve<IPrefService>();
    }
}
