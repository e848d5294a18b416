/*
 * Classifies message strings by the marker tags embedded in them. A message containing the error
 * tag is an error, one containing only the warning tag is a warning, and anything else is
 * information. StripTag removes both markers for display, and GetTraceSeverity turns the resulting
 * MessageType into the matching TraceSeverity.
 */
namespace Selmerel.Core
{
    public static class AppMessage
    {
        public const string ErrorTag = "++ERROR++";
        public const string WarnTag = "++WARNING++";

        public static bool HasTag(string message)
        {
            if (string.IsNullOrWhiteSpace(message))
            {
                return false;
            }

            if (message.Contains(ErrorTag))
            {
                return true;
            }

            return message.Contains(WarnTag);
        }

        public static string StripTag(string message)
        {
            // Null or whitespace input is returned as is, so a null message stays null rather than
            // becoming empty.
            return string.IsNullOrWhiteSpace(message)
                ? message
                : message.Replace(ErrorTag, string.Empty).Replace(WarnTag, string.Empty);
        }

        public static MessageType GetMessageType(string message)
        {
            if (!HasTag(message))
            {
                return MessageType.Information;
            }

            // When both tags are present, the error tag wins.
            return message.Contains(ErrorTag) ? MessageType.Error : MessageType.Warning;
        }

        public static TraceSeverity GetTraceSeverity(this MessageType messageType)
        {
            switch (messageType)
            {
                case MessageType.Error:
                    return TraceSeverity.Error;

                case MessageType.Warning:
                    return TraceSeverity.Warning;

                case MessageType.Information:
                    return TraceSeverity.Info;

                case MessageType.HighlightedInfo:
                    return TraceSeverity.HighlightedInfo;

                // Any MessageType value not listed above, such as an integer cast to the enum,
                // throws instead of falling back to a default.
                default:
                    throw new ArgumentOutOfRangeException(nameof(messageType));
            }
        }
    }
}
