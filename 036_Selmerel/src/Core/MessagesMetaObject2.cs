/*
 * Describes the messages collection as four integer count elements plus one Items child described
 * by MessageMetaObject2.
 */
using Selmerel.Localization;

namespace Selmerel.Core
{
    public class MessagesMetaObject2 : MessageMetaBase
    {
        public MessagesMetaObject2(string name)
        {
            Name = name;
            // AddElement's returned indices go into static properties, so every construction
            // overwrites them, and MessagesDataObject2 compares against whichever values were set
            // last.
            CountIndex = AddElement(Count, DataType.Integer);
            ErrorCountIndex = AddElement(ErrorCount, DataType.Integer);
            WarningCountIndex = AddElement(WarningCount, DataType.Integer);
            InfoCountIndex = AddElement(InfoCount, DataType.Integer);
            Children.Add(new MessageMetaObject2(Items));
        }

        public const string Count = "Count";
        public const string ErrorCount = "Errors";
        public const string WarningCount = "Warnings";
        public const string InfoCount = "Infos";
        public const string Items = "Items";

        internal static int CountIndex { get; private set; }
        internal static int ErrorCountIndex { get; private set; }
        internal static int WarningCountIndex { get; private set; }
        internal static int InfoCountIndex { get; set; }
    }
}
