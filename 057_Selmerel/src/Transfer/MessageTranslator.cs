/*
 * Returns the body stream of a queue Message, or null for null or any other object.
 */
using System.IO;
using MSMQ.Messaging;

namespace Selmerel.Transfer
{
	public class MessageTranslator : IMessageTranslator
	{
		public Stream GetMessageStream(object obj)
		{
			return (obj as Message)?.BodyStream;
		}
	}
}
