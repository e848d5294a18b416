using System;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace JaldaLin
{
/// <summary>
/// Bridge transport over Wi-Fi, both on the bridge's own access point and on the user's network:
/// a web socket to the bridge's address. Each request goes out as one text message; each message
/// that comes back is a reply. While a SendAsync (the login steps) waits, the next reply answers
/// it; every other reply goes to the client like the other transports' replies.
/// </summary>
public class WifiController : Controller, IController2
{
	private const string TAG = "Wifi/WifiController";

	private ClientWebSocket? _socket;
	private CancellationTokenSource? _receiveCts;
	private TaskCompletionSource<string?>? _pending;
	private readonly SemaphoreSlim _sendLock = new SemaphoreSlim(1, 1);

	public bool LoggedIn { get; set; }

	public override Task<ConnectResult> Connect(string id, CancellationToken token)
	{
		return WifiConnect(false, false, id, null, token);
	}

	public async Task<ConnectResult> WifiConnect(bool ap, bool user, string id, string name, CancellationToken token)
	{
		Logger.Info(TAG, $"ap:{ap}, user:{user}, id:{id}, name:{name}");

		Close();

		try
		{
			var socket = new ClientWebSocket();
			await socket.ConnectAsync(new Uri($"ws://{id}/"), token);

			_socket = socket;
			_receiveCts = new CancellationTokenSource();
			_ = ReceiveLoop(socket, _receiveCts.Token);

			return new ConnectResult { Success = true, Address = ap ? null : id };
		}
		catch (OperationCanceledException)
		{
			throw;
		}
		catch (Exception e)
		{
			Logger.Warn(TAG, e);
			ReportError(ControllerErrorType.WifiConnect, e.Message);
			return new ConnectResult();
		}
	}

	public override async Task<bool> Disconnect(CancellationToken token)
	{
		Logger.Info(TAG);

		var socket = _socket;
		if (socket == null)
			return true;

		try
		{
			if (socket.State == WebSocketState.Open)
				await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "", token);
		}
		catch (Exception e)
		{
			Logger.Warn(TAG, e);
		}

		Close();
		return true;
	}

	public override void Close()
	{
		_receiveCts?.Cancel();
		_receiveCts = null;
		_socket?.Dispose();
		_socket = null;
		LoggedIn = false;
		_pending?.TrySetResult(null);
		_pending = null;
	}

	protected override async void OnSendRequest(byte[] request)
	{
		try
		{
			await Write(request);
		}
		catch (Exception e)
		{
			Logger.Warn(TAG, e);
		}
	}

	/// <summary>
	/// Sends the request and returns the next reply; null when the socket is not open or closes
	/// before a reply comes.
	/// </summary>
	public async Task<string> SendAsync(byte[] request)
	{
		Logger.Info(TAG);

		var pending = new TaskCompletionSource<string?>(TaskCreationOptions.RunContinuationsAsynchronously);
		_pending = pending;

		try
		{
			await Write(request);
		}
		catch (Exception e)
		{
			Logger.Warn(TAG, e);
			_pending = null;
			return null;
		}

		var response = await pending.Task;
		Logger.Info(TAG, $"response:{response}");
		return response;
	}

	private async Task Write(byte[] request)
	{
		var socket = _socket;
		if (socket == null || socket.State != WebSocketState.Open)
			throw new InvalidOperationException("not connected");

		await _sendLock.WaitAsync();
		try
		{
			await socket.SendAsync(new ArraySegment<byte>(request), WebSocketMessageType.Text, true, CancellationToken.None);
		}
		finally
		{
			_sendLock.Release();
		}
	}

	private async Task ReceiveLoop(ClientWebSocket socket, CancellationToken token)
	{
		var buffer = new byte[4096];
		var sb = new StringBuilder();

		try
		{
			while (!token.IsCancellationRequested)
			{
				var result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), token);
				if (result.MessageType == WebSocketMessageType.Close)
					break;

				sb.Append(Encoding.UTF8.GetString(buffer, 0, result.Count));
				if (!result.EndOfMessage)
					continue;

				var response = sb.ToString();
				sb.Clear();

				var pending = _pending;
				if (pending != null)
				{
					_pending = null;
					pending.TrySetResult(response);
				}
				else
				{
					OnResponse(response);
				}
			}
		}
		catch (OperationCanceledException)
		{
			return;
		}
		catch (Exception e)
		{
			Logger.Warn(TAG, e);
		}

		if (token.IsCancellationRequested)
			return;

		// The bridge closed the socket or the network dropped.
		Close();
		OnPeripheralDisconnected(true);
	}
}
}
