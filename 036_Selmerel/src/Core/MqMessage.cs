/*
 * Plain data copy of a queue message, which MsMqConnection fills from MSMQ messages.
 */
using System;

namespace Selmerel.Core
{
	[Serializable]
	public class MqMessage
	{
		public string Id { get; set; }

		public string Value { get; set; }

		public string MessageType { get; set; }

		public string BodyType { get; set; }

		public MqMessage() { }
	}
}
