using System.Collections.Generic;
using System.Linq;

namespace JaldaLin
{
    public static class NavigationExtensions
    {
        /// <summary>
        /// The first match of Find, or null when no page on the stack holds a T.
        /// </summary>
        public static T FindFirst<T>(this ISelmerelNavigation navigation) where T : class
        {
            return navigation.Find<T>().FirstOrDefault();
        }
    }
}
