/*
 * Wraps a MessageItemList as a data object. Its elements report the total, warning, error and info
 * counts. Its first child list holds one MessageDataObject2 per message, built in the constructor
 * against the meta's first child.
 */
using Selmerel.Localization;

namespace Selmerel.Core
{
    /// <summary>
    /// A DataObject for storing messages
    /// </summary>
    public class MessagesDataObject2 : CDataObject
    {
        private readonly MessageItemList MessagesList;

        public MessagesDataObject2(MessagesMetaObject2 meta, MessageItemList messages) : base(meta)
        {
            MessagesList = messages;

            // Children[0] is paired with meta.GetChildAt(0), the Items meta that
            // MessagesMetaObject2 adds as its child, and each message object gets this object as
            // its parent.
            ObjectList messageList = Children[0];
            MessageMetaObject2 messageMeta = (MessageMetaObject2)meta.GetChildAt(0);
            foreach (LogMessageInfo item in MessagesList)
            {
                messageList.Add(new MessageDataObject2(item, messageMeta, this));
            }
        }

        public override object GetValue(int elementIndex)
        {
            if (MessagesList == null)
                return null;
            if (elementIndex == MessagesMetaObject2.CountIndex)
                return MessagesList.Count;
            if (elementIndex == MessagesMetaObject2.WarningCountIndex)
                return MessagesList.WarningCount;
            if (elementIndex == MessagesMetaObject2.ErrorCountIndex)
                return MessagesList.ErrorCount;
            if (elementIndex == MessagesMetaObject2.InfoCountIndex)
                return MessagesList.InfoCount;
            // Any index that matches none of the four counts throws a CPException formatted with
            // that index.
            throw new CPException(string.Format(Localizable.Messages.InvalidElementIndexP0InMessagesDataObject.Text, elementIndex));
        }
    }
}
