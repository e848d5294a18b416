using Selmerel.Transfer.AiAgent;

namespace Selmerel.TransferFlowUI
{
	/// <summary>
	/// Process-wide relay between assistant client and server parts through events. Senders do
	/// nothing, or throw for requests, when nobody has subscribed.
	/// </summary>
	public class LocalCommunicationBridge
	{
		private static LocalCommunicationBridge _instance;
		private static readonly object _lock = new object();

		// Singleton
		public static LocalCommunicationBridge Instance
		{
			get
			{
				// Double-checked locking, so concurrent first calls create only one instance.
				if (_instance == null)
				{
					lock (_lock)
					{
						if (_instance == null)
						{
							_instance = new LocalCommunicationBridge();
						}
					}
				}

				return _instance;
			}
		}

		
		// Communication is named as Client <------> Server so from Clients perspective:
		// Server => Client means that Client will receive message
		// Client => Server means that Client will create the message

		// Client => Server
		public event Func<AiAgentMessage, Task> ClientMessageToServer;
		public event Func<IAiResponsePacket, Task> ClientResponseToServer;

		// Server => Client
		public event Action<AiAgentMessage> ServerMessageToClient;
		public event Func<IAiRequestPacket, IAiResponsePacket> ServerRequestToClient;

		private LocalCommunicationBridge()
		{
		}

		// Client (Desktop or Private Server) sends the message to the corresponding server (Public or Private)
		public async Task SendMessageToServer(AiAgentMessage message)
		{
			if (ClientMessageToServer != null)
			{
				// Invoking a multicast Func awaits only the task from the last subscriber. Earlier
				// subscribers' tasks are not awaited.
				await ClientMessageToServer(message);
			}
		}

		/// <summary>
		/// Class that implements this interface for Private server should send the message to Server component
		/// that will send it to the End user via WebSocket connection
		/// </summary>
		/// <param name="message"></param>
		public void SendMessageToClient(AiAgentMessage message)
		{
			ServerMessageToClient?.Invoke(message);
		}
		
		/// <summary>
		/// Synchronous request/response to the client. With several subscribers only the last one's
		/// response is returned.
		/// </summary>
		public IAiResponsePacket SendRequestToClient(IAiRequestPacket request)
		{
			if (ServerRequestToClient != null)
			{
				return ServerRequestToClient(request);
			}
			
			throw new InvalidOperationException("No client handler registered for server requests");
		}

		public async Task SendResponseToServer(AiResponsePacket aiResponsePacket)
		{
			// Invoking a multicast Func awaits only the task from the last subscriber. Earlier
			// subscribers' tasks are not awaited.
			await (ClientResponseToServer?.Invoke(aiResponsePacket) ?? Task.CompletedTask);
		}

		/// <summary>
		/// Only ClientMessageToServer is cleared. ClientResponseToServer subscribers stay attached.
		/// </summary>
		public void ClearClientSubscribers()
		{
			ClientMessageToServer = null;
		}

		public void ClearServerSubscribers()
		{
			ServerMessageToClient = null;
			ServerRequestToClient = null;
		}

		public void ClearAllSubscribers()
		{
			ClearClientSubscribers();
			ClearServerSubscribers();
		}
	}
}
