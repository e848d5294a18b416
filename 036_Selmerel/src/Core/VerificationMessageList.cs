/*
 * A thread-safe bag of verification messages, with helpers to add, count, look up and join them.
 * Every add overload here ends in the locked Add(VerificationMessage). The named AddRange
 * overloads write Name, and sometimes Document, onto the passed messages in place before adding
 * them. Reads enumerate the bag, so their order follows ConcurrentBag rather than insertion order.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
namespace Selmerel.Core
{
    public class VerificationMessageList : ConcurrentBag<VerificationMessage>
    {   
        private readonly object _Locker = new object();

        public VerificationMessageList()
        {
        }

        public VerificationMessageList(IEnumerable<VerificationMessage> messages, bool keepNames = false)
        {
            AddRange(messages, keepNames);
        }

        public int ErrorCount =>
            this.Count<VerificationMessage>(message => message.MessageType == MessageType.Error);

        public string MessagesText
        {
            get
            {
                var s = string.Empty;
                // Joins with "\n": {Name "A", "x"} and {no name, "y"} give "A : x\ny" in bag
                // order, and a separator is added only once s is non-empty.
                foreach (var mesage in this)
                {
                    if (!string.IsNullOrEmpty(s))
                        s = s + "\n";
                    s += GetSingleMessageText(mesage);
                }
                return s;
            }
        }
        string GetSingleMessageText(VerificationMessage mesage)
        {
            if (string.IsNullOrWhiteSpace(mesage.Name))
                return mesage.Message;
            return mesage.Name + " : " + mesage.Message;
        }
        
        /// <summary>
        /// Counts through the bag's enumeration up to position index, so the cost grows with index;
        /// an out-of-range index yields the default value.
        /// </summary>
        public VerificationMessage this[int index]
        {
            get
            {
                var current = 0;
                return this.FirstOrDefault<VerificationMessage>(_ => current++ == index);
            }
        }
        public IEnumerable<VerificationMessage> GetMessages(string documentItemName)
        {
            return this.Where<VerificationMessage>(message => message.Name == documentItemName);
        }

        /// <summary>
        /// Hides ConcurrentBag.Add; taking _Locker serializes adds made through this type.
        /// </summary>
        public void Add(VerificationMessage message)
        {
            lock (_Locker)
            {
                base.Add(message);
            }
        }

        public void Add(string name, string message, MessageType messageType = MessageType.Error)
        {
            var msg = new VerificationMessage(message) {MessageType = messageType, Name = name};
            this.Add(msg);
        }

        public void AddRange(IEnumerable<VerificationMessage> messages, bool keepNames = false)
        {
            // Without keepNames, the null name means AddMessage leaves each Name untouched. With
            // keepNames, each message's own Name is written back onto it, so both paths keep the
            // names.
            if (!keepNames)
                AddRange(null, messages);
            else
            {
                foreach (var message in messages)
                {
                    AddMessage(message.Name, message);
                }
            }
        }

        public void AddRange(string name, string ItemName, IEnumerable<VerificationMessage> messages)
        {
          foreach (var message in messages)
          {
              AddMessage(name, ItemName, message);
          }
        }

        /// <summary>
        /// Overwrites Name and Document unconditionally, even with null.
        /// </summary>
        private void AddMessage(string name, string itemName, VerificationMessage message)
        {
            message.Name = itemName;
            message.Document = name;
            Add(message);
        }

        public void AddRange(string name, IEnumerable<VerificationMessage> messages)
        {
            foreach (var message in messages)
            {
                AddMessage(name, message);
            }
        }

        private void AddMessage(string name, VerificationMessage message)
        {
            // A blank name keeps the message's existing Name.
            if (!string.IsNullOrWhiteSpace(name))
                message.Name = name;
            Add(message);
        }
    }
}
