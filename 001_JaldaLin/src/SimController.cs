using System;
using System.Threading;
using System.Threading.Tasks;
#if NET9_0_ANDROID
using AndroidX.Core.App;
#endif

namespace JaldaLin
{
public class SimController : Controller
{
	private const string TAG = "Simulation/" + nameof(SimController);

	private readonly SimulationBridgeServer _simulation;

	public SimController()
	{
		Logger.Info(TAG);
		bool isController2 = this is IController2;
		_simulation = new SimulationBridgeServer(isController2);
	}

	public override async Task<ConnectResult> Connect(string id, CancellationToken token)
	{
		Logger.Info(TAG, $"id:{id}");

		try
		{
			await Task.Delay(100, token);

			_simulation.OnConnect();
			return new ConnectResult { Success = true };
		}
		catch (ControllerException e)
		{
			ReportError(e.Type, e.Description);
			return new ConnectResult();
		}
		catch (System.OperationCanceledException)
		{
			return new ConnectResult();
		}
		catch (Exception)
		{
			return new ConnectResult();
		}
	}

	public override async Task<bool> Disconnect(CancellationToken token)
	{
		Logger.Info(TAG);
		await Task.Delay(1000);
		_simulation.OnDisconnect();
		await Task.Delay(2000);
		return true;
	}

	protected override async void OnSendRequest(byte[] request)
	{
		OnResponse(await _simulation.ProcessRequest(request));
	}

	public async Task<string> SendAsync(byte[] request)
	{
		Logger.Info(TAG);
		string response = await _simulation.ProcessRequest(request);
		Logger.Info(TAG, $"response:{response}");
		return response;
	}
}
}
