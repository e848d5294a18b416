/*
 * Turns hex ARGB strings into a light palette held in inherited colour properties, then copies
 * that palette, one shared 9 point Segoe UI font and fixed paddings onto Quanenia navigation bar,
 * dock, document tab strip and bar renderers. The constructor fills the palette first, so every
 * Assigncolors call reads finished colours. Each overload changes the renderer it is given in
 * place and returns that same instance. A subclass can override BuildColors to change the colours
 * or override an overload to change how they are mapped, and keep the rest.
 */
using QuaneniaSoftware.Drawing;
using QuaneniaSoftware.UIStudio.Bar;
using QuaneniaSoftware.UIStudio.Dock;
using QuaneniaSoftware.UIStudio.NavigationBar;
using QuaneniaSoftware.UIStudio.TabStrip;
using System.Drawing;
using System.Globalization;
using Selmerel.WindowsControls;

namespace Selmerel.IDE
{
    /// <summary>
    /// Light palette and layout settings for the IDE. BuildColors fills the shared colour
    /// properties, and each Assigncolors overload copies them onto one Quanenia renderer, so palette
    /// changes belong in BuildColors only.
    /// </summary>
    public class LightModeRender:Renderer
    {
        /// <summary>
        /// This single Font instance is handed to every renderer below. Replacing the field later
        /// does not reach renderers already set up, because they keep the old reference.
        /// </summary>
        Font overall = new Font("Segoe UI", 9);
        public LightModeRender()
        {
            // BuildColors is virtual and runs from this base constructor, so a subclass override
            // executes before the subclass constructor body. The override can read fields with
            // inline initialisers but not fields that the subclass constructor body sets.
            BuildColors();
        }
        public virtual void BuildColors()
            {
            // Each string is eight hex digits in AARRGGBB order. The '#' is stripped because
            // NumberStyles.HexNumber rejects it. Values that start with FF exceed int.MaxValue,
            // and hex parsing returns them as negative two's-complement ints. Color.FromArgb reads
            // the same 32 bits back, so alpha FF gives a fully opaque colour.
            int converted = int.Parse("#FFF4F7F9".Replace("#", ""), NumberStyles.HexNumber);
            this.BackgroundColor = Color.FromArgb(converted);
            converted = int.Parse("#FFE1EAF0".Replace("#", ""), NumberStyles.HexNumber); ;
            this.BackgroundColor2 = Color.FromArgb(converted);
            converted = int.Parse("#FFD5DADF".Replace("#", ""), NumberStyles.HexNumber); ;
            this.HairLineColor = Color.FromArgb(converted);
            converted = int.Parse("#FF303030".Replace("#", ""), NumberStyles.HexNumber); ;
            this.ForeColor = Color.FromArgb(converted);
            converted = int.Parse("#FF4D82B8".Replace("#", ""), NumberStyles.HexNumber); ;
            this.ActiveColor = Color.FromArgb(converted);
            converted = int.Parse("#FFCEECFA".Replace("#", ""), NumberStyles.HexNumber); ;
            this.ActiveToolBoxItemColor = Color.FromArgb(converted);
            converted = int.Parse("#FFD9E5EE".Replace("#", ""), NumberStyles.HexNumber); ;
            this.ToolBoxGroup2Color = Color.FromArgb(converted);
            converted = int.Parse("#FFE3E3E3".Replace("#", ""), NumberStyles.HexNumber); ;
            this.ScrollBarColor = Color.FromArgb(converted);
            converted = int.Parse("#FFCDCDCD".Replace("#", ""), NumberStyles.HexNumber); ;
            this.ScrollBarSelectedColor = Color.FromArgb(converted);
            // The alpha byte 0x11 is 17 of 255, about 7% opacity, so the shadow only faintly tints
            // what lies beneath it. A malformed string anywhere in this method would throw
            // FormatException out of the constructor.
            converted = int.Parse("#113C3C3C".Replace("#", ""), NumberStyles.HexNumber); ;
            this.ShadowColor = Color.FromArgb(converted);
            // PanelBackColor feeds the navigation pane fills and the tabbed MDI fills below.
            this.PanelBackColor= Color.White;
            converted = int.Parse("#FFBC0F0F".Replace("#", ""), NumberStyles.HexNumber); ;
            this.DeleteButtonColor = Color.FromArgb(converted);
            this.DeleteForeColor = Color.White;

        }

        /// <summary>
        /// Each cast assumes the renderer already holds a SimpleBorder or SolidColorBackgroundFill
        /// in that slot. Any other type throws InvalidCastException and a null slot throws
        /// NullReferenceException. Properties assigned before the failure stay changed.
        /// </summary>
        public virtual MetroLightNavigationBarRenderer Assigncolors(MetroLightNavigationBarRenderer renderer)
        {
            ((SimpleBorder)renderer.NavigationBarBorder).Color = this.HairLineColor;
            ((SolidColorBackgroundFill)renderer.NavigationBarHeaderBackgroundFill).Color = this.BackgroundColor2;
            ((SolidColorBackgroundFill)renderer.NavigationBarPanelBackgroundFill).Color = this.PanelBackColor;
            ((SolidColorBackgroundFill)renderer.NavigationBarSplitterBackgroundFill).Color = this.BackgroundColor2;
            ((SolidColorBackgroundFill)renderer.NavigationBarSplitterDecorationBackBackgroundFill).Color = this.BackgroundColor2;
            ((SolidColorBackgroundFill)renderer.NavigationBarSplitterDecorationForeBackgroundFill).Color = this.BackgroundColor2;
            ((SolidColorBackgroundFill)renderer.NavigationPaneDefaultBackgroundFill).Color = this.PanelBackColor;
            ((SolidColorBackgroundFill)renderer.NavigationPaneDefaultButtonBackgroundFill).Color = this.BackgroundColor;
            ((SolidColorBackgroundFill)renderer.NavigationBarSubHeaderBackgroundFill).Color = this.BackgroundColor;
            // This header padding of 7 equals the dock title bar padding set in the dock overload.
            renderer.NavigationBarHeaderPadding = 7;
            renderer.NavigationBarHeaderFont = this.overall;
            renderer.NavigationBarSubHeaderFont = this.overall;
            renderer.NavigationPaneDefaultButtonFont = this.overall;

            // Returning the argument lets the call sit inline where a renderer is assigned. The
            // result is the same object that was passed in, already modified.
            return renderer;
        }
        /// <summary>
        /// Active title bars and their hot or pressed buttons take ActiveColor. Inactive bars use
        /// BackgroundColor2 with ForeColor glyphs, so focus shows as a switch of fill colour.
        /// </summary>
        public virtual MetroLightDockRenderer Assigncolors(MetroLightDockRenderer renderer)
        {
            renderer.DockContainerTitleBarPadding = 7;
            renderer.AutoHideSplitterBorderBaseColor = this.HairLineColor;
            // The active button glyph takes BackgroundColor2 so that it contrasts with the
            // ActiveColor fill given to the active title bar two lines below.
            renderer.DockContainerTitleBarActiveButtonNormalGlyphColor = this.BackgroundColor2;
            ((SimpleBorder)renderer.DockContainerTitleBarActiveBorder).Color = this.HairLineColor;
            ((SolidColorBackgroundFill)renderer.DockContainerTitleBarActiveBackgroundFill).Color = this.ActiveColor;
            ((SolidColorBackgroundFill)renderer.DockContainerTitleBarButtonHotBackgroundFill).Color = this.ActiveColor;
            ((SolidColorBackgroundFill)renderer.DockContainerBackgroundFill).Color = this.HairLineColor;
            ((SolidColorBackgroundFill)renderer.AutoHideTabUnselectedBackgroundFill).Color = this.BackgroundColor2;
            ((SolidColorBackgroundFill)renderer.AutoHideTabStripPanelBackgroundFill).Color = this.BackgroundColor;
            ((SolidColorBackgroundFill)renderer.AutoHideTabSelectedBackgroundFill).Color = this.BackgroundColor2;
            renderer.AutoHideTabSelectedForeColor = this.ActiveColor;
            renderer.AutoHideTabSelectedBorderColor = this.ActiveColor;
            ((SimpleBorder)renderer.DockContainerTitleBarButtonHotBorder).Color = this.ActiveColor;
            ((SolidColorBackgroundFill)renderer.DockContainerTitleBarButtonHotPressedBackgroundFill).Color = this.ActiveColor;
            ((SimpleBorder)renderer.DockContainerTitleBarButtonHotPressedBorder).Color = this.HairLineColor;
            renderer.TabbedMdiRootContainerInnerBorderColor = this.HairLineColor;
            ((SolidColorBackgroundFill)renderer.TabbedMdiRootContainerBackgroundFill).Color = this.PanelBackColor;
            ((SolidColorBackgroundFill)renderer.DockObjectSplitterBackgroundFill).Color = this.BackgroundColor;
            ((SimpleBorder)renderer.DockContainerTitleBarInactiveBorder).Color = this.HairLineColor;
            ((SolidColorBackgroundFill)renderer.DockContainerTitleBarInactiveBackgroundFill).Color = this.BackgroundColor2;
            renderer.DockContainerTitleBarInactiveButtonNormalGlyphColor = this.ForeColor;
            renderer.DockContainerTitleBarInactiveButtonHotPressedGlyphColor = this.ForeColor;
            renderer.DockContainerTitleBarInactiveButtonHotGlyphColor = this.ForeColor;
            ((SimpleBorder)renderer.DockContainerTitleBarButtonNormalBorder).Color = this.HairLineColor;
            renderer.TabbedMdiRootContainerOuterBorderColor = this.HairLineColor;
            ((SolidColorBackgroundFill)renderer.TabbedMdiWindowBackgroundFill).Color = this.PanelBackColor;
            

            renderer.DockContainerTitleBarActiveGripperColor = this.BackgroundColor;
            renderer.DockContainerTitleBarInactiveGripperColor = this.BackgroundColor2;
            renderer.AutoHideTabSelectedFont = this.overall;
            renderer.AutoHideTabUnselectedFont = this.overall;
            renderer.DockContainerTitleBarFont = this.overall;
            renderer.SplitterExtent = 5;
            
            return renderer;
        }
        /// <summary>
        /// The selected tab takes ActiveColor and unselected tabs take BackgroundColor2. A selected
        /// tab in an unfocused strip drops to HairLineColor instead, so moving focus between strips
        /// changes how the selected tab looks.
        /// </summary>
        public virtual NewMetroLightDocumentWindowTabStripRenderer Assigncolors(NewMetroLightDocumentWindowTabStripRenderer renderer)
        {
            ((SolidColorBackgroundFill)renderer.TabStripBackgroundFill).Color = this.BackgroundColor2;
            ((SolidColorBackgroundFill)renderer.TabStripPageDefaultBackgroundFill).Color = this.BackgroundColor2;
            ((SolidColorBackgroundFill)renderer.TabStripTabSelectedUnfocusedBackgroundFill).Color = this.HairLineColor;
            ((SolidColorBackgroundFill)renderer.TabStripButtonHotBackgroundFill).Color = this.ActiveColor;
            ((SolidColorBackgroundFill)renderer.TabStripButtonHotPressedBackgroundFill).Color = this.ActiveColor;
            // This slot gets a fresh SolidColorBackgroundFill before the cast. Unlike the other
            // slots, this cast succeeds whatever the renderer held before.
            renderer.TabStripButtonNormalBackgroundFill = new SolidColorBackgroundFill();
            ((SolidColorBackgroundFill)renderer.TabStripButtonNormalBackgroundFill).Color = this.BackgroundColor2;
            ((SolidColorBackgroundFill)renderer.TabStripTabContainerBackgroundFill).Color = this.BackgroundColor2;
            ((SolidColorBackgroundFill)renderer.TabStripTabHotBackgroundFill).Color = this.ActiveColor;
            ((SolidColorBackgroundFill)renderer.TabStripTabSelectedBackgroundFill).Color = this.ActiveColor;
            ((SolidColorBackgroundFill)renderer.TabStripTabUnselectedBackgroundFill).Color = this.BackgroundColor2;
            ((SimpleBorder)renderer.TabStripButtonNormalBorder).Color = this.HairLineColor;
            renderer.TabStripTabUnselectedBorderColor = this.BackgroundColor;
            renderer.TabStripTabContainerBorderVisible = false;
            renderer.TabStripTabSelectedBorderColor = this.HairLineColor;
            renderer.TabStripTabUnselectedBorderColor = this.HairLineColor;
            renderer.TabStripTabSelectedFont = this.overall;
            renderer.TabStripTabUnselectedFont = this.overall;
            return renderer; 
        }
        /// <summary>
        /// Tool window tab strips keep the renderer's own colours in the light theme; DarkModeRender
        /// recolours their text.
        /// </summary>
        public virtual MetroLightToolWindowTabStripRenderer Assigncolors(MetroLightToolWindowTabStripRenderer renderer)
        {
            // The renderer comes back unchanged, so neither the palette nor the shared font
            // reaches tool window tabs from this class.
            return renderer;
        }
        /// <summary>
        /// Menus and tool bars rest on BackgroundColor. The hot and pressed command links and the
        /// options button states use ActiveToolBoxItemColor, so hover feedback shares one tone
        /// across menus and toolbars.
        /// </summary>
        public virtual NewMetroLightBarRenderer Assigncolors(NewMetroLightBarRenderer renderer)
        {
            ((SolidColorBackgroundFill)renderer.DockAreaBackgroundFill).Color = this.BackgroundColor;
            ((SolidColorBackgroundFill)renderer.MenuDefaultCommandLinkHotBackgroundFill).Color = this.BackgroundColor;
            ((SolidColorBackgroundFill)renderer.MenuDefaultCommandLinkCheckedBackgroundFill).Color = this.BackgroundColor;
            ((SolidColorBackgroundFill)renderer.MenuDefaultBackgroundFill).Color = this.BackgroundColor;
            ((SolidColorBackgroundFill)renderer.MenuDefaultAddRemoveButtonsColumnBackgroundFill).Color = this.BackgroundColor;
            ((SolidColorBackgroundFill)renderer.MenuDefaultImageColumnBackgroundFill).Color = this.BackgroundColor;
            ((SolidColorBackgroundFill)renderer.MenuDefaultLabelLinkBackgroundFill).Color = this.BackgroundColor;
            ((SolidColorBackgroundFill)renderer.MenuDefaultCommandLinkHotBackgroundFill).Color = this.ActiveToolBoxItemColor;
            ((SolidColorBackgroundFill)renderer.MenuDefaultCommandLinkHotPressedBackgroundFill).Color = this.ActiveToolBoxItemColor;
            ((SolidColorBackgroundFill)renderer.ToolBarDefaultBackgroundFill).Color = this.BackgroundColor;
            ((SolidColorBackgroundFill)renderer.ToolBarDefaultCommandLinkCheckedBackgroundFill).Color = this.BackgroundColor;
            ((SolidColorBackgroundFill)renderer.ToolBarDefaultOptionsButtonBackgroundFill).Color = this.BackgroundColor;
            ((SolidColorBackgroundFill)renderer.ToolBarDefaultFloatingTitleBarBackgroundFill).Color = this.BackgroundColor;
            ((SolidColorBackgroundFill)renderer.ToolBarDefaultCommandLinkSelectedBackgroundFill).Color = this.BackgroundColor;
            ((SolidColorBackgroundFill)renderer.ToolBarDefaultCommandLinkHotBackgroundFill).Color = this.ActiveToolBoxItemColor;
            ((SolidColorBackgroundFill)renderer.ToolBarDefaultCommandLinkHotPressedBackgroundFill).Color = this.ActiveToolBoxItemColor;
            ((SolidColorBackgroundFill)renderer.ToolBarDefaultOptionsButtonHotBackgroundFill).Color = this.ActiveToolBoxItemColor;
            ((SolidColorBackgroundFill)renderer.ToolBarDefaultOptionsButtonPressedBackgroundFill).Color = this.ActiveToolBoxItemColor;
            ((SolidColorBackgroundFill)renderer.ToolBarDefaultCommandLinkSelectedBackgroundFill).Color = this.BackgroundColor;
            // These borders expose Color directly and need no cast. A null border would still
            // throw NullReferenceException.
            renderer.MenuDefaultCommandLinkHotPressedBorder.Color = this.HairLineColor;
            renderer.MenuDefaultCommandLinkHotBorder.Color = this.HairLineColor;
            renderer.MenuDefaultCommandLinkCheckedBorder.Color = this.HairLineColor;
            renderer.MenuDefaultBorder.Color = this.HairLineColor;
            renderer.ToolBarDefaultFloatingBorder.Color = this.HairLineColor;
            renderer.ToolBarDefaultCommandLinkSelectedBorder.Color = this.HairLineColor;
            renderer.ToolBarDefaultCommandLinkHotPressedBorder.Color = this.HairLineColor;
            renderer.ToolBarDefaultCommandLinkHotBorder.Color = this.HairLineColor;
            renderer.ToolBarDefaultCommandLinkCheckedBorder.Color = this.HairLineColor;
            renderer.DecorationLightColor = this.BackgroundColor;
            renderer.DecorationDarkColor = this.HairLineColor;
            // The image margin and the three toolbar paddings are all 5, so docked and floating
            // toolbars get the same spacing.
            renderer.ToolBarImageMargin = 5;
            renderer.ToolBarDefaultFloatingBackColor = this.BackgroundColor2;
            renderer.DockableToolBarFloatingPadding = new Padding(5);
            renderer.DockableToolBarFloatingTitleBarPadding = new Padding(5);
            renderer.DockableToolBarDockedPadding = new Padding(5);
            // With these two fonts, every overload that sets a font points at the same overall
            // instance.
            renderer.BarDefaultFont = this.overall;
            renderer.ToolBarDefaultFloatingTitleBarFont = this.overall;
            return renderer;
            
        }

    }
}
