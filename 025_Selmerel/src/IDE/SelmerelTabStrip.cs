/*
 * Tab strip using ColorSchemeFactory's document-window tab strip renderer, kept in a static list
 * from construction until disposal.
 */
namespace Selmerel.IDE
{
    using System.Collections.Generic;
    using QuaneniaSoftware.UIStudio.TabStrip;

    public class SelmerelTabStrip : TabStrip
    {
        public SelmerelTabStrip()
        {
            Renderer = new ColorSchemeFactory().GetColorModeDocumentWindowTabStripRenderer();
            ListTabStrip.Add(this);
        }

        public static List<SelmerelTabStrip> ListTabStrip = new List<SelmerelTabStrip>();

        protected override void Dispose(bool disposing)
        {
            // Only explicit disposal unregisters; finalizer calls leave the shared list untouched.
            if (disposing)
                ListTabStrip.Remove(this);
            base.Dispose(disposing);
        }
    }
}
