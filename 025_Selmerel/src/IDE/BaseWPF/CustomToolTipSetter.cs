/*
 * Replaces the docking library's built-in close-button description for document windows with the
 * text held in CustomToolTips.
 */
using QuaneniaSoftware.Products.Docking;

namespace Selmerel.IDE.BaseWPF
{
    class CustomToolTipSetter
    {

        public static void SetCustomToolTips()
        {
            SetDocumentWindowCloseButtonCustomToolTip();
        }

        private static void SetDocumentWindowCloseButtonCustomToolTip()
        {
            // The resource key is the enum member's name, because ToString on an enum value yields
            // that name.
            QuaneniaSoftware.Products.Docking.SR.SetCustomString(SRName.DocumentWindowCloseButtonDescription.ToString(), CustomToolTips.DocumentWindowCloseButtonCustomToolTip);
        }
    }
}
