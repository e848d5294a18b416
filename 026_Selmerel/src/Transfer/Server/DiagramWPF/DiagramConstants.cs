/*
 * Shared names, sizes, brushes and stroke widths for the WPF diagram. Each string field holds its
 * own identifier through nameof; for example, Arrowhead equals "Arrowhead". Both port backgrounds
 * resolve to "White".
 */
using System.Windows.Media;

namespace Selmerel.Transfer.Server.DiagramWPF
{
    public class DiagramConstants
    {
        public static string Foreground = nameof(Foreground);
        public static string Arrowhead = nameof(Arrowhead);
        public static string NodeNameTextBlock = nameof(NodeNameTextBlock);
        public static string TempEditTextBox = nameof(TempEditTextBox);
        public static string arrow = nameof(arrow);

        public static string ActiveLinkingPortBG = nameof(Colors.White);
        public static string InactiveLinkingPortBG = nameof(Colors.White);

        /// <summary>
        /// These are public static fields, not constants, so any code can change them for every
        /// diagram.
        /// </summary>
        public static double UnExpandedNodeMinHeight = 39;
        public static double NodeSafeHeightMargin = 10;
        public static double ExpandedNodeMinHeight = 130;

        /// <summary>
        /// Each read returns the shared frozen brush from Brushes.
        /// </summary>
        public static SolidColorBrush DefaultLinkColor => Brushes.Green;
        public static SolidColorBrush HighlightedLinkColor => Brushes.Blue;

        public static double DefaultStrokeThickness => 0.5;
        /// <summary>
        /// A highlighted link is drawn four times thicker than the default: 2 against 0.5.
        /// </summary>
        public static double HighlightedStrokeThickness => 2;

        public static double TextMargin => 10;

    }
}
