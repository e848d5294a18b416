/*
 * Runs light renames: a single rename is wrapped as one item, and a list goes through a progress
 * popup. An OK result from that popup means success; any other result shows a failure alert.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace JaldaLin
{

    public static class LightChangeNameHelper
    {

        public static Task<bool> Run(ILight light, string name)
        {
            var locked = light.NameIsLocked;
            // Not a fixture number, so this item is always enabled; its lock flag comes from the
            // light and its master pin is 0.
            var item = new LightChangeNameItem(light, name, false, locked, 0);
            return Run([item]);
        }

        public static async Task<bool> Run(IEnumerable<LightChangeNameItem> items, bool assistant = false)
        {

            // An empty list, or one where every item is disabled, returns true without showing any
            // popup.
            if (!items.Any(i => i.IsEnabled))
            {
                return true;
            }

            var popup = new LightChangeNameProgressPopup(items, assistant);
            var popupResult = await SelmerelNavigation.Current.ShowPopup(popup);

            var result = popupResult == PopupResult.OK;

            if (!result)
            {
                await SelmerelNavigation.Current.DisplayAlert(Localization.Current.general_failed);
            }

            return result;
        }

    }
}
