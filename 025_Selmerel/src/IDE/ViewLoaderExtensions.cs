using System;
using System.Windows;

namespace Selmerel.IDE;

/// <summary>
/// Loads a control's XAML view from its component URI onto the control itself, as a page's
/// InitializeComponent does.
/// </summary>
public static class ViewLoaderExtensions
{
    public static void LoadViewFromUri(this FrameworkElement element, string componentUri)
    {
        Application.LoadComponent(element, new Uri(componentUri, UriKind.Relative));
    }
}
