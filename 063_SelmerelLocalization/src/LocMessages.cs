/*
 * Defines the message list type with an explicit XML root name and the message description entry.
 * It also defines a message object that pairs text with an optional number and help link, and
 * formats that text with arguments.
 */
using System.Xml.Serialization;

namespace Selmerel.Localization
{
    [XmlRoot("LocMessages")]
    public partial class LocMessages : LocNamedObjectList<MessageDesc>
    {
    }

    public class MessageDesc : LocNamedBase
    {
        public string Message { get; set; }
        public string ParamCount { get; set; }

        public string Description { get; set; }
    }

    public class LocalizableMessage
    {
        public LocalizableMessage()
        {
        }

        public LocalizableMessage(string text, string number = null, string helpLink = null)
        {
            Text = text;
            Number = number;
            HelpLink = helpLink;
        }

        public string Text { get; set; }
        public string Number { get; set; }
        public string HelpLink { get; set; }

        /// <summary>
        /// Text with {0}, {1}... replaced by args.
        /// </summary>
        public string WithParams(params object[] args) => string.Format(Text, args);
        /// <summary>
        /// These three methods all forward to WithParams. With Text "Missing {0}" and the argument
        /// "x", each returns "Missing x". Fewer arguments than placeholders makes string.Format
        /// throw.
        /// </summary>
        public string FormatWith(params object[] args) => WithParams(args);
        public string FormatText(params object[] args) => WithParams(args);
        public string Inject(params object[] args) => WithParams(args);

        public override string ToString() => Text;

        /// <summary>
        /// A null message converts to null instead of throwing, so a message can be assigned
        /// straight to a string variable.
        /// </summary>
        public static implicit operator string(LocalizableMessage message) => message?.Text;
    }
}
