/*
 * Reads, peeks, writes and creates a Microsoft Message Queuing queue named by Channel. Each call
 * opens its own MessageQueue and disposes it afterward. Read, peek and write first check that the
 * queue exists and throw a localized CPException naming the channel if it does not.
 */
using System;
using MSMQ.Messaging;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{

	internal class MSMQMessageQueueProvider : MessageQueueProviderBase
	{
		public MSMQMessageQueueProvider()
		{
			Channel = @"queuehost.example\private$\tester";
		}
		public MSMQMessageQueueProvider(string channel) : base(channel)
		{
		}

		/// <summary>
		/// When set, this formatter is applied to each opened queue; otherwise the queue keeps its
		/// default formatter.
		/// </summary>
		public IMessageFormatter Formatter { get; set; }

		private MessageQueue OpenQueue()
		{
			var q = new MessageQueue(Channel);
			if (Formatter != null)
				q.Formatter = Formatter;
			return q;
		}

		public override object Read()
		{
			if (!MessageQueue.Exists(Channel))
				throw new CPException(string.Format(Messages.MessageQueueP0DoesNotExist.Text, Channel));

			using (var q = OpenQueue())
			{
				// The TimeSpan arguments are days, hours, minutes and seconds, so Receive waits up
				// to 100 seconds for a message.
				var m = q.Receive(new TimeSpan(0, 0, 0, 100));
				return m;
			}
		}

		public override object Peek()
		{
			if (!MessageQueue.Exists(Channel))
				throw new CPException(string.Format(Messages.MessageQueueP0DoesNotExist.Text, Channel));

			using (var q = OpenQueue())
			{
				var m = q.Peek();
				return m;

			}
		}

		public override void Write(object obj)
		{
			if (!MessageQueue.Exists(Channel))
				throw new CPException(string.Format(Messages.MessageQueueP0DoesNotExist.Text, Channel));

			using (var q = OpenQueue())
			{
				q.Send(obj);
			}
		}

		public override void Create()
		{
			try
			{
				MessageQueue.Create(Channel);
			}
			catch (Exception ex)
			{
				// Any creation failure is rewrapped with the localized message, with the original
				// kept as the inner exception.
				throw new CPException(string.Format(Messages.MessageQueueP0CouldNotBeCreated.Text, Channel), ex);
			}
		}

		protected override void OnClose()
		{
		}
	}
}
