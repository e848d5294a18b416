/*
 * Main window display mode: standard or full screen.
 */
namespace Selmerel.IDE
{
    public enum ScreenMode
    {
        Standard, FullScreen
    }
}
