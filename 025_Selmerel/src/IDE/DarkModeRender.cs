/*
 * Supplies a dark palette for the IDE's bar, dock, navigation and tab strip renderers. BuildColors
 * fills the inherited color properties. Each Assigncolors overload first lets the base class
 * configure the renderer, then replaces text, glyph, border and fill colors with ForeColor,
 * HairLineColor, BackgroundColor, PanelBackColor or ActiveColor. The overloads read those
 * properties when they run, so they apply whatever values BuildColors last set.
 */
using System;
using QuaneniaSoftware.Drawing;
using QuaneniaSoftware.UIStudio;
using System.Windows.Forms;
using QuaneniaSoftware.UIStudio.Bar;
using QuaneniaSoftware.UIStudio.Dock;
using QuaneniaSoftware.UIStudio.NavigationBar;
using QuaneniaSoftware.UIStudio.TabStrip;

namespace Selmerel.IDE
{
    public class DarkModeRender : LightModeRender
    {
        /// <summary>
        /// Each hex string parses as a 32-bit ARGB value. Int32.Parse with NumberStyles.HexNumber
        /// rejects a #, so Replace removes it first. An eight-digit string such as FF343434 is read
        /// as a two's complement bit pattern, so a leading FF gives a negative int rather than an
        /// overflow. Color.FromArgb takes that top byte as alpha, so every color here is fully
        /// opaque.
        /// </summary>
        public override void BuildColors()
        {
            //Primary accent color
            var primaryColorRepresentation = Int32.Parse("#FF343434".Replace("#", ""), System.Globalization.NumberStyles.HexNumber);
            BackgroundColor = System.Drawing.Color.FromArgb(primaryColorRepresentation);

            //Secondary accent color
            var secondaryColorRepresentation = Int32.Parse("#FF525252".Replace("#", ""), System.Globalization.NumberStyles.HexNumber);
            BackgroundColor2 = System.Drawing.Color.FromArgb(secondaryColorRepresentation);

            //Hairline color
            var hairLineColorRepresentation = Int32.Parse("#FF424242".Replace("#", ""), System.Globalization.NumberStyles.HexNumber);
            HairLineColor = System.Drawing.Color.FromArgb(hairLineColorRepresentation);

            // Colors
            ForeColor = System.Drawing.Color.White;
            DisabledForeColor = System.Drawing.Color.DarkGray;

            //Active color
            var activeColorRepresentation = Int32.Parse("#FF2c66a5".Replace("#", ""), System.Globalization.NumberStyles.HexNumber);
            ActiveColor = System.Drawing.Color.FromArgb(activeColorRepresentation);
            // The active toolbox item reuses the parsed active accent instead of having a value of
            // its own.
            ActiveToolBoxItemColor = System.Drawing.Color.FromArgb(activeColorRepresentation);

            //Panel colors
            var panelColor = Int32.Parse("#FF28282A".Replace("#", ""), System.Globalization.NumberStyles.HexNumber);
            PanelBackColor = System.Drawing.Color.FromArgb(panelColor);

            //Scrollbar colors
            var scrollBarColorRepresentation = Int32.Parse("#FFE3E3E3".Replace("#", ""), System.Globalization.NumberStyles.HexNumber);
            ScrollBarColor = System.Drawing.Color.FromArgb(scrollBarColorRepresentation);

            var scrollBarSelectedColorRepresentation = Int32.Parse("#FFCDCDCD".Replace("#", ""), System.Globalization.NumberStyles.HexNumber);
            ScrollBarSelectedColor = System.Drawing.Color.FromArgb(scrollBarSelectedColorRepresentation);

            //Toolbox group color
            ToolBoxGroup2Color = HairLineColor;
        }

        /// <summary>
        /// Bar text, alternate text and disabled text are set from the palette. Disabled text uses
        /// DisabledForeColor, so it stays distinct from normal text.
        /// </summary>
        public override NewMetroLightBarRenderer Assigncolors(NewMetroLightBarRenderer renderer)
        {
            // The base call must come first so the assignments below replace the light values; in
            // the other order the base values would win.
            renderer = base.Assigncolors(renderer);

            renderer.BarDefaultAlternateForeColor = ForeColor;
            renderer.BarDefaultDisabledForeColor = DisabledForeColor;
            renderer.BarDefaultForeColor = ForeColor;

            return renderer;
        }

        /// <summary>
        /// The dock renderer changes the most. Title bar text and button glyphs become ForeColor,
        /// and the dock container and auto-hide tab backgrounds use HairLineColor. The auto-hide
        /// strip and the splitter use BackgroundColor, and the MDI root area uses PanelBackColor.
        /// Fills and borders are changed in place through casts, so each must really be a
        /// SolidColorBackgroundFill or SimpleBorder; any other type throws InvalidCastException.
        /// </summary>
        public override MetroLightDockRenderer Assigncolors(MetroLightDockRenderer renderer)
        {
            renderer = base.Assigncolors(renderer);
            renderer.AutoHideTabUnselectedForeColor = ForeColor;
            renderer.DockContainerTitleBarInactiveForeColor = ForeColor;

            renderer.DockContainerTitleBarActiveButtonHotGlyphColor = ForeColor;
            renderer.DockContainerTitleBarActiveButtonHotPressedGlyphColor = ForeColor;
            renderer.DockContainerTitleBarActiveButtonNormalGlyphColor = ForeColor;
            renderer.DockContainerTitleBarActiveForeColor = ForeColor;
            renderer.DockContainerTitleBarActiveGripperColor = ForeColor;
            ((SolidColorBackgroundFill)renderer.DockContainerBackgroundFill).Color = HairLineColor;
            ((SolidColorBackgroundFill)renderer.AutoHideTabUnselectedBackgroundFill).Color = HairLineColor;
            ((SolidColorBackgroundFill)renderer.AutoHideTabStripPanelBackgroundFill).Color = BackgroundColor;
            ((SolidColorBackgroundFill)renderer.AutoHideTabSelectedBackgroundFill).Color = HairLineColor;
            // A selected auto-hide tab shares the hairline background with unselected tabs, so
            // only its ActiveColor text and border set it apart.
            renderer.AutoHideTabSelectedForeColor = ActiveColor;
            renderer.AutoHideTabSelectedBorderColor = ActiveColor;
            //Docktitlebar active button hots

            ((SimpleBorder)renderer.DockContainerTitleBarButtonHotBorder).Color = ActiveColor;

            ((SolidColorBackgroundFill)renderer.DockContainerTitleBarButtonHotPressedBackgroundFill).Color = ActiveColor;

            ((SimpleBorder)renderer.DockContainerTitleBarButtonHotPressedBorder).Color = HairLineColor;

            renderer.TabbedMdiRootContainerInnerBorderColor = HairLineColor;

            ((SolidColorBackgroundFill)renderer.TabbedMdiRootContainerBackgroundFill).Color = PanelBackColor;

            ((SolidColorBackgroundFill)renderer.DockObjectSplitterBackgroundFill).Color = BackgroundColor;

            return renderer;
        }
        /// <summary>
        /// Disabled navigation pane buttons get the same ForeColor as enabled ones rather than
        /// DisabledForeColor.
        /// </summary>
        public override MetroLightNavigationBarRenderer Assigncolors(MetroLightNavigationBarRenderer renderer)
        {
            renderer = base.Assigncolors(renderer);
            renderer.NavigationBarHeaderForeColor = ForeColor;
            renderer.NavigationBarSubHeaderForeColor = ForeColor;
            renderer.NavigationPaneDefaultButtonDisabledForeColor = ForeColor;
            renderer.NavigationPaneDefaultButtonForeColor = ForeColor;


            return renderer;
        }

        /// <summary>
        /// Disabled, selected and unselected tool window tabs all use ForeColor, so text color does
        /// not show tab state.
        /// </summary>
        public override MetroLightToolWindowTabStripRenderer Assigncolors(MetroLightToolWindowTabStripRenderer renderer)
        {
            renderer = base.Assigncolors(renderer);
            renderer.TabStripTabDisabledForeColor = ForeColor;
            renderer.TabStripTabSelectedForeColor = ForeColor;
            renderer.TabStripTabUnselectedForeColor = ForeColor;

            return renderer;
        }

        /// <summary>
        /// This matches the tool window tab strip and also colors the strip's button glyphs, so
        /// document tabs and their buttons all draw in ForeColor.
        /// </summary>
        public override NewMetroLightDocumentWindowTabStripRenderer Assigncolors(NewMetroLightDocumentWindowTabStripRenderer renderer)
        {
            renderer = base.Assigncolors(renderer);
            renderer.TabStripTabDisabledForeColor = ForeColor;
            renderer.TabStripTabSelectedForeColor = ForeColor;
            renderer.TabStripTabUnselectedForeColor = ForeColor;
            renderer.TabStripButtonGlyphColor = ForeColor;

            return renderer;
        }
    }
}
