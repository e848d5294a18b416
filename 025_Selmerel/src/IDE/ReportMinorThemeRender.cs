/*
 * Gives the report theme its own light palette by overriding only BuildColors. Every Assigncolors
 * overload is inherited unchanged and applies whatever these properties hold. It also sets
 * properties the dark theme leaves alone, such as ShadowColor, DeleteButtonColor and
 * DeleteForeColor.
 */
using System;

namespace Selmerel.IDE
{
    public class ReportMinorThemeRender : LightModeRender
    {
        /// <summary>
        /// Colors are parsed as in the dark theme: the # is removed, then eight hex digits are read
        /// with the alpha byte first. Values are set in two groups. A property assigned in both
        /// groups keeps the value from the later group.
        /// </summary>
        public override void BuildColors()
        {

            //------------ Default theme colors

            //Primary accent color
            var primaryColorRepresentation = Int32.Parse("#FFF9F7F4".Replace("#", ""), System.Globalization.NumberStyles.HexNumber);
            BackgroundColor = System.Drawing.Color.FromArgb(primaryColorRepresentation);

            //Secondary accent color
            var secondaryColorRepresentation = Int32.Parse("#FFF0EBE1".Replace("#", ""), System.Globalization.NumberStyles.HexNumber);
            BackgroundColor2 = System.Drawing.Color.FromArgb(secondaryColorRepresentation);

            //Hairline color
            var hairLineColorRepresentation = Int32.Parse("#FFDDD6CB".Replace("#", ""), System.Globalization.NumberStyles.HexNumber);
            HairLineColor = System.Drawing.Color.FromArgb(hairLineColorRepresentation);

            // Colors
            DisabledForeColor = System.Drawing.Color.DarkGray;

            //Active color
            var activeColorRepresentation = Int32.Parse("#FFF1961d".Replace("#", ""), System.Globalization.NumberStyles.HexNumber);
            ActiveColor = System.Drawing.Color.FromArgb(activeColorRepresentation);

            //Scrollbar colors
            var scrollBarColorRepresentation = Int32.Parse("#FFE3E3E3".Replace("#", ""), System.Globalization.NumberStyles.HexNumber);
            ScrollBarColor = System.Drawing.Color.FromArgb(scrollBarColorRepresentation);

            var scrollBarSelectedColorRepresentation = Int32.Parse("#FFCDCDCD".Replace("#", ""), System.Globalization.NumberStyles.HexNumber);
            ScrollBarSelectedColor = System.Drawing.Color.FromArgb(scrollBarSelectedColorRepresentation);

            //Toolbox group color
            ToolBoxGroup2Color = HairLineColor;

            //------------ New theme colors 

            //Foreground color
            var foreGroundColorRepresentation = Int32.Parse("#FF303030".Replace("#", ""), System.Globalization.NumberStyles.HexNumber);
            ForeColor = System.Drawing.Color.FromArgb(foreGroundColorRepresentation);

            //Active item color
            var activeItemColorRepresentation = Int32.Parse("#FFFFD478".Replace("#", ""), System.Globalization.NumberStyles.HexNumber);
            // The active toolbox item gets its own color here instead of reusing ActiveColor.
            ActiveToolBoxItemColor = System.Drawing.Color.FromArgb(activeItemColorRepresentation);

            //Toolbox group color
            var toolboxGroupColorRepresentation = Int32.Parse("#FFD9E5EE".Replace("#", ""), System.Globalization.NumberStyles.HexNumber);
            // This replaces the hairline-based ToolBoxGroup2Color assigned earlier in this method,
            // so the toolbox group ends up with this separate color.
            ToolBoxGroup2Color = System.Drawing.Color.FromArgb(toolboxGroupColorRepresentation);


            //Shadow color
            var shadowColorRepresentation = Int32.Parse("#113C3C3C".Replace("#", ""), System.Globalization.NumberStyles.HexNumber);
            // Unlike the other strings, this one does not start with FF. Its alpha byte is low, so
            // the shadow is drawn partly transparent over what lies beneath it.
            ShadowColor = System.Drawing.Color.FromArgb(shadowColorRepresentation);

            //Panel colors
            var panelColor = Int32.Parse("#FFFDFBF7".Replace("#", ""), System.Globalization.NumberStyles.HexNumber);
            PanelBackColor = System.Drawing.Color.FromArgb(panelColor);

            //Delete color
            var deleteColorRepresentation = Int32.Parse("#FFBC0F0F".Replace("#", ""), System.Globalization.NumberStyles.HexNumber);
            DeleteButtonColor = System.Drawing.Color.FromArgb(deleteColorRepresentation);

            // Text on the delete button uses plain white, set directly rather than parsed from a
            // hex string.
            DeleteForeColor = System.Drawing.Color.White;
        }
    }
}
