/*
 * Picks the start page address from the IDE's colour scheme: the dark one only in DarkMode, the
 * light one for any other scheme.
 */
using Selmerel.IDE.WPF;

namespace Selmerel.TransferFlowUI.Browser;

public class ThemeManager
{
    private const string DarkThemeUrl = "https://darkstartpage.example/cloudsteps";
    private const string LightThemeUrl = "https://data-stack.example/cloudsteps";

    public string GetThemeBasedUrl()
    {
        return IdeForm.VisualColorSchemaType != Selmerel.IDE.VisualThemes.DarkMode ? LightThemeUrl : DarkThemeUrl;
    }
}
