/*
 * Sends an Art-Net ArtPoll over UDP port 6454 and passes one reply on to subscribers. Open derives
 * the subnet broadcast address from the local address and mask, then binds the socket to the local
 * address on that port. PollAsync broadcasts the poll, waits for a single datagram, parses it with
 * ArtNetPacket.Create and raises NewPacket. Open has to run before PollAsync, and PollAsync can be
 * repeated on the bound socket. Close and Dispose both release the socket.
 */
using System.Net;
using System.Net.Sockets;
using JaldaLin.ArtNet.IO;

namespace JaldaLin.ArtNet
{
	public class ArtNetSocketWrapper : IDisposable
	{
		const string TAG = "ArtNetSocketWrapper";
		private const int Port = 6454;
		
		private readonly Socket _socket;
		/// <summary>
		/// Set by Open and read by PollAsync as the send target.
		/// </summary>
		private IPAddress _broadcastAddress;

		public event Action<ArtNetPacket> NewPacket;

		public ArtNetSocketWrapper()
		{
			Logger.Info(TAG);
			_socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp)
			{
				EnableBroadcast = true
			};
		}

		public void Open(IPAddress localAddress, IPAddress localSubnetMask)
		{
			Logger.Info(TAG);
			_broadcastAddress = GetBroadcastAddress(localAddress, localSubnetMask);

			_socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.IpTimeToLive, true);
			_socket.Bind(new IPEndPoint(localAddress, Port));
			_socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
		}

		public async Task PollAsync(CancellationToken token)
		{
			Logger.Info(TAG, $"_broadcastAddress: {_broadcastAddress}");

			try
			{
				var packet = new ArtPollPacket();
				var remote = new IPEndPoint(_broadcastAddress, Port);

				var bytesSent = 0;
				var requestBytes = packet.ToArray();
				// SendToAsync may report fewer bytes than it was given, so the loop resends the
				// rest from bytesSent until the whole ArtPoll packet is out.
				while (bytesSent < requestBytes.Length)
				{
					var memory = requestBytes.AsMemory(bytesSent);
					var offset = bytesSent;
					var count = await _socket.SendToAsync(memory, SocketFlags.None, remote, token);
					bytesSent = offset + count;

					if (token.IsCancellationRequested)
                    {
						System.Diagnostics.Debugger.Break();
						{
							throw new OperationCanceledException();
						}
					}
				}
				Logger.Info(TAG, $"bytesSent:{bytesSent}");

				var receiveData = new ArtNetReceiveData();

				var buffer = receiveData.buffer;
				// IPAddress.Any accepts a reply from any sender.
				EndPoint ep = new IPEndPoint(IPAddress.Any, Port);
				var received = await _socket.ReceiveFromAsync(buffer, SocketFlags.None, ep, token);

				
				if (token.IsCancellationRequested)
				{
					throw new OperationCanceledException();
				}

				
				// An empty datagram ends the call without raising NewPacket.
				if (received.ReceivedBytes == 0)
				{
					System.Diagnostics.Debugger.Break();
					return;
				}

				var result = ArtNetPacket.Create(receiveData, null);
				NewPacket?.Invoke(result);
			}
			catch (Exception ex)
			{
				// Every exception, cancellation included, is logged and swallowed, so awaiting
				// PollAsync does not throw.
				Logger.Info(TAG, "FAILED: " + ex.Message);
			}
			finally
            {
				Logger.Info(TAG, "=========== finally ===============");
			}
		}

		public void Close()
		{
			Logger.Info(TAG);
			_socket.Close();
		}

		public void Dispose()
		{
			Logger.Info(TAG);
			_socket?.Dispose();
		}

		private static IPAddress GetBroadcastAddress(IPAddress address, IPAddress subnetMask)
		{
			Logger.Info(TAG, $"address: {address}, subnetMask: {subnetMask}");

			if (address == null || subnetMask == null) return IPAddress.Broadcast;

			var ipAdressBytes = address.GetAddressBytes();
			var subnetMaskBytes = subnetMask.GetAddressBytes();

			if (ipAdressBytes.Length != subnetMaskBytes.Length)
				throw new ArgumentException("Lengths of IP address and subnet mask do not match.");

			var broadcastAddress = new byte[ipAdressBytes.Length];
			for (var i = 0; i < broadcastAddress.Length; i++)
			{
				broadcastAddress[i] = (byte)(ipAdressBytes[i] | (subnetMaskBytes[i] ^ 255));
			}

			return new IPAddress(broadcastAddress);
		}
	}
}
