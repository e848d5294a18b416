/*
 * Declares a toolbar label carrying the cache job filter caption, with no further behaviour.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.ServerManager
{
	public class ToolbarCacheJobFilterlabel : ToolBarLabelCommand
	{
        public ToolbarCacheJobFilterlabel()
			: base("Cache Job Filter", "Cache job Filter", Localizable.Menu.CacheJobFilter, -1)
        {
			
		}
	}
}
