/*
 * Flattens a message dictionary into one list holding only messages of msgType, Error by default;
 * a null dictionary gives an empty list.
 */
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Core
{
    public static class VerificationExtensionMethods
    {
        public static VerificationMessageList ToVerificationMessageList(
            this VerificationMessageDictionary dictionary,
            MessageType msgType = MessageType.Error)
        {
            var messages = new VerificationMessageList();
            if (dictionary != null)
            {
                // keepNames false leaves each message's Name as it is.
                dictionary.ForEach(obj => 
                    messages.AddRange(
                        obj.Value.Where(x => x.MessageType == msgType),
                        keepNames: false));
            }
            return messages;
        }
    }
}
