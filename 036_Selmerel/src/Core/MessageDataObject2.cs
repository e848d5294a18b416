/*
 * Exposes one LogMessageInfo as a data object whose element values are the message text, type and
 * full path, chosen by comparing the requested index with MessageMetaObject2's static indices.
 */
using Selmerel.Localization;

namespace Selmerel.Core
{
    public class MessageDataObject2 : CDataObject
    {
        private readonly LogMessageInfo MessageInfo;

        public MessageDataObject2(LogMessageInfo messageInfo, MessageMetaObject2 meta, IDataObject parent) : base(meta, parent)
        {
            MessageInfo = messageInfo;
        }

        public override object GetValue(int elementIndex)
        {
            // A null message yields null for every index, even ones that would otherwise throw
            // below.
            if (MessageInfo == null)
                return null;
            if (elementIndex == MessageMetaObject2.MessageTextIndex)
                return MessageInfo.Message;
            if (elementIndex == MessageMetaObject2.MessageTypeIndex)
                return MessageInfo.MessageType;
            if (elementIndex == MessageMetaObject2.FullPathIndex)
                return MessageInfo.FullPath;
            throw new CPException(string.Format(Localizable.Messages.InvalidElementIndexIndexP0InMessageDataObject.Text, elementIndex));
        }
    }
}
