/*
 * Shared constants for toast layout, text limits, colours and formatting. Colours are "#RRGGBB"
 * hex strings and DateTimeFormat is a .NET custom format with a 12-hour clock and AM/PM
 * designator. Because these are const, their values are copied into any assembly that references
 * them, so changing one takes effect there only after that assembly is rebuilt.
 */
namespace Selmerel.WindowsControls
{
    public class ToastConstants
    {
        public const int FormTimeInterval = 10000;
        public const int MessageMaxLengthLimit = 70;
        /// <summary>
        /// Currently equal to MessageMaxLengthLimit, but separate, so changing one limit leaves the
        /// other as it is.
        /// </summary>
        public const int MessageMaxLengthLimitWhenShowDetailsBtnRemoved = 70;

        //Form Gap From Edges
        public const int XAxisInFormGap = 20;
        /// <summary>
        /// Used together with XAxisInFormGap as offsets from the edges.
        /// </summary>
        public const int YAxisInFormGap = 13;
        public const int YAxisFormPositioning = 2;

        //Form appearance in control factory
        public const string FormBackgroundColor = "#FFFFFF";
        public const string ShowDetailsLinkLabelColor = "#00569e";
        public const string FontColor = "#FFFFFF";
        public const int GapFromBottom = 25;
        public const string ToastNotificationSuccessImageBackColor = "#DEF5E0";
        public const string ToastNotificationErrorImageBackColor = "#FFE1E1";
        public const string ToastNotificationWarningImageBackColor = "#FFF6DD";
        public const string ToastNotificationInfoImageBackColor = "#E3E9FF";
        public const string ToastNotificationUpdateImageBackColor = "#D1F5FF";
        public const string LabelColor = "#4E4E4E";
        public const string ToastNotificationBackColor = "#F9F9F9";
        /// <summary>
        /// A suffix string, separate from the length limits above.
        /// </summary>
        public const string AppendDots = "...";

        public const string ToastNotificationControl = "toastNotificationControl";

        public const int ToastNotificationControlWidth = 491;
        public const int ToastNotificationControlHeight = 61;

        public const int ToastNotificationWidth = 344;
        public const int ToastNotificationHeight = 88;

        public const int ToastNotificationMarginLeft = 5;
        public const int ToastNotificationMarginTop = 5;
        public const int ToastNotificationMarginRight = 3;

        public const int ToastLabelWidth = 220;
        public const int ToastMessageLabelHeight = 60;
        public const string DateTimeFormat = "MM/dd/yyyy hh:mm tt";
        public const int DefaultToolWindowWidth = 366;
    }
}
