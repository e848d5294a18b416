/*
 * Android scroll view handler that, after the base handler connects the native view, sets that
 * view's overscroll mode to never.
 */
using Android.Views;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Platform;

namespace JaldaLin
{
    public class CustomScrollViewRenderer : ScrollViewHandler
    {
        protected override void ConnectHandler(MauiScrollView platformView)
        {
            base.ConnectHandler(platformView);

            // Deshabilita el efecto del rebote en el overscroll
            platformView.OverScrollMode = OverScrollMode.Never;
        }
    }
}
