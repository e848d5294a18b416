// Stand-in for Plugin.Maui.DebugRainbows, which no registry serves here: only the members JaldaLin
// calls. ShowColors is a plain attached bindable property (the real library paints the elements of
// a page in debug colours; here the value is only stored).
using Microsoft.Maui.Controls;

namespace Plugin.Maui.DebugRainbows;

public static class DebugRainbow
{
    public static readonly BindableProperty ShowColorsProperty =
        BindableProperty.CreateAttached("ShowColors", typeof(bool), typeof(DebugRainbow), false);

    public static bool GetShowColors(BindableObject view) => (bool)view.GetValue(ShowColorsProperty);

    public static void SetShowColors(BindableObject view, bool value) => view.SetValue(ShowColorsProperty, value);
}
