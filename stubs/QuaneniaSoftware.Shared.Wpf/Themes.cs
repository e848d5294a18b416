// Stand-in for QuaneniaSoftware WPF themes (theme manager, theme definitions, window chrome), written from the calls this product makes; not the vendor's code.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Themes.Generation;

namespace QuaneniaSoftware.Windows.Themes
{
    public static class ThemeManager
    {
        private static readonly Dictionary<string, ThemeDefinition> definitions = new Dictionary<string, ThemeDefinition>();
        private static string currentTheme;
        private static int updateCount;
        private static bool changePending;

        public static bool AreNativeThemesEnabled { get; set; }
        public static event EventHandler CurrentThemeChanged;

        public static string CurrentTheme
        {
            get => currentTheme;
            set { if (currentTheme == value) return; currentTheme = value; RaiseChanged(); }
        }

        public static void RegisterThemeDefinition(ThemeDefinition definition) => definitions[definition.Name] = definition;

        public static bool IsDarkTheme(string themeName)
            => themeName != null && definitions.TryGetValue(themeName, out var definition) && definition.Intent == ThemeIntent.Dark;

        public static void BeginUpdate() => updateCount++;

        public static void EndUpdate()
        {
            if (updateCount > 0 && --updateCount == 0 && changePending) { changePending = false; CurrentThemeChanged?.Invoke(null, EventArgs.Empty); }
        }

        private static void RaiseChanged()
        {
            if (updateCount > 0) changePending = true;
            else CurrentThemeChanged?.Invoke(null, EventArgs.Empty);
        }
    }

    public class WindowChrome
    {
        public static readonly DependencyProperty ChromeProperty =
            DependencyProperty.RegisterAttached("Chrome", typeof(WindowChrome), typeof(WindowChrome), new PropertyMetadata(null));
        public static WindowChrome GetChrome(Window window) => (WindowChrome)window.GetValue(ChromeProperty);
        public static void SetChrome(Window window, WindowChrome chrome) => window.SetValue(ChromeProperty, chrome);

        public bool HasCloseButton { get; set; } = true;
        public bool HasMaximizeButton { get; set; } = true;
        public bool HasMinimizeButton { get; set; } = true;
        public bool HasRestoreButton { get; set; } = true;
    }
}

namespace QuaneniaSoftware.Windows.Themes.Generation
{
    public enum ThemeIntent { Light, Dark }
    public enum BulletGlyphKind { Circle, Square }
    public enum ColorFamilyName { Indigo }

    public class ThemeDefinition
    {
        public ThemeDefinition(string name) { Name = name; }
        public string Name { get; }
        public ThemeIntent Intent { get; set; }
        public BulletGlyphKind BulletGlyphKind { get; set; }
        public double ButtonCornerRadius { get; set; }
        public double TabCornerRadius { get; set; }
        public double CheckBoxCornerRadius { get; set; }
        public double MenuPopupCornerRadius { get; set; }
        public double PopupCornerRadius { get; set; }
        public double TitleBarCornerRadius { get; set; }
        public double ToolBarButtonCornerRadius { get; set; }
        public double ScrollBarThumbCornerRadius { get; set; }
        public ColorFamilyName? PrimaryAccentColorFamilyName { get; set; }
        public ColorFamilyName? WindowColorFamilyName { get; set; }
    }
}

namespace QuaneniaSoftware.Windows.Media
{
    public static class UIColor
    {
        public static Color FromWebColor(string value) => (Color)ColorConverter.ConvertFromString(value);
    }
}
