/*
 * Groups verification message lists under string keys in a ConcurrentDictionary. It exposes
 * flattened, lazily filtered views over all lists: every message, errors only, warnings only, the
 * error count, and a newline-joined error text.
 */
using System.Collections.Concurrent;
using System.Text;

namespace Selmerel.Core
{
    public class VerificationMessageDictionary : ConcurrentDictionary<string, VerificationMessageList>
    {
        public IEnumerable<VerificationMessage> AllMessages
        {
            get
            {
                return Values.SelectMany(list => list);
            }
        }

        public IEnumerable<VerificationMessage> ErrorMessages
        {
            get
            {
                return AllMessages.Where(message => message.MessageType == MessageType.Error);
            }
        }

        public IEnumerable<VerificationMessage> WarningMessages
        {
            get
            {
                return AllMessages.Where(message => message.MessageType == MessageType.Warning);
            }
        }

        /// <summary>
        /// Re-enumerates every list on each read.
        /// </summary>
        public int ErrorCount => ErrorMessages.Count();

        /// <summary>
        /// The first error fixes a reference ContextIndex. Each later error always adds a line
        /// break, but its Name: Message text is appended only when its ContextIndex differs from
        /// the first one's. For example, indexes -1, -1, 2 give A: x, then an empty line, then C:
        /// z.
        /// </summary>
        public string ErrorText
        {
            get
            {
                var text = new StringBuilder();
				int index = -1;
                foreach (var message in ErrorMessages)
                {
                    if (text.Length > 0)
                    {
                        text.Append("\n");
                    }
                    else
                    {
						index = message.ContextIndex;
						text.Append($"{message.Name}: {message.Message}");
					}
					if (index != message.ContextIndex)
						text.Append($"{message.Name}: {message.Message}");
				}

				return text.ToString();
            }
        }
    }
}
