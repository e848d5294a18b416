/*
 * Toolbar and menu command that asks the server to clear its ETag cache, using one icon image in
 * both places.
 */
using System;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls
{
    public class ActionCommandsClearEtagCache : FlowCommandBase
    {
        public ActionCommandsClearEtagCache()
        {
            Descriptor = Commands.ClearEtagsCache;
            var image = IconManager.GetImage(Images.CachingForAllRemove);
            ToolbarImage = image;
            MenuImage = image;
        }

        protected override void Perform()
        {
            try
            {
                Server.ClearEtagsCache();
            }
            catch (Exception ex)
            {
                // A failure is not rethrown; only the exception message is shown in an error box.
                InfoBoxWPF.ShowError(ex.Message);
            }
        }
    }
}
