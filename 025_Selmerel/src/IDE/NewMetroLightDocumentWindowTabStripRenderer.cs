using QuaneniaSoftware.UIStudio.Dock;

namespace Selmerel.IDE
{
    /// <summary>
    /// The IDE's tab strip renderer for document windows; LightModeRender and DarkModeRender set
    /// its colours.
    /// </summary>
    public class NewMetroLightDocumentWindowTabStripRenderer : MetroLightToolWindowTabStripRenderer
    {
    }
}
