/*
 * Runs the whole life of one bridge link: choosing a transport, connecting and logging in, sending
 * start-up commands, then disconnecting, unpairing, checking Bluetooth and passing traffic
 * through. Connect queues a request and drives Connect2, which tears down any current link,
 * connects through the controller picked by GetController, probes the version, runs the init
 * commands and persists the bridge. If setup fails it disconnects, closes the controller or shows
 * errors. Disconnect2 and UnpairImpl share three cancellation sources with Connect2 as busy
 * markers, so only one of the three runs at a time. Init must run before Current is used, and
 * OnStartCore must run before anything touches Admin, the controllers or storage.
 */
using Microsoft.Extensions.DependencyInjection;
using System.Diagnostics;
using System.Text;

namespace JaldaLin;

/// <summary>
/// One instance, reached through Current. It passes itself to Admin and to every controller in
/// OnStartCore, so their callbacks (responses, adapter changes, peripheral loss, battery info) come
/// back into this class.
/// </summary>
public class BridgeService : IBridgeService, IBluetoothAdminClient, IControllerClient
{
    private const string TAG = "Connection/BridgeService";
    /// <summary>
    /// Null until Init runs, and assigned only there.
    /// </summary>
    public static BridgeService Current;

    /// <summary>
    /// Held only while OnControllerDisconnected closes the controller and clears the current
    /// bridge, so two overlapping teardowns cannot interleave those steps.
    /// </summary>
    private readonly object _locker = new();
    private readonly BridgeReconnector _reconnector;
    private readonly BridgeUserActions _userActions;
    /// <summary>
    /// Created by the first OnStartCore call. Until then, any member that reads it throws a
    /// NullReferenceException.
    /// </summary>
    private BridgeStorageCollection _storage;
    private readonly BridgeUpdateHelper _bridgeHelper;
    /// <summary>
    /// While not null, a connect is in progress. Connect2, Disconnect2 and UnpairImpl return early
    /// while any of the three sources is set. Each method clears its own source in its finally
    /// block. Disconnect2 and OnPeripheralDisconnected cancel this one to abort a running connect.
    /// </summary>
    private CancellationTokenSource? _connectCts;
    /// <summary>
    /// Set for the length of a Disconnect2 teardown; its token is passed to controller.Disconnect.
    /// </summary>
    private CancellationTokenSource? _disconnectCts;
    /// <summary>
    /// Set for the length of UnpairImpl; in this class it only acts as a busy marker.
    /// </summary>
    private CancellationTokenSource? _unpairCts;
    /// <summary>
    /// Holds at most one pending connect request. Connect overwrites it, so only the newest request
    /// waits behind a running attempt.
    /// </summary>
    private Bridge? _bridgeToConnect;
    /// <summary>
    /// The most recent Connect2 task. DisconnectAndUnpair awaits it so a cancelled connect can
    /// finish before unpairing starts.
    /// </summary>
    private Task? _connectTask;
    /// <summary>
    /// Set while EnableBluetooth waits. While it is set, an adapter state callback completes it
    /// instead of starting a reconnect or disconnect.
    /// </summary>
    private TaskCompletionSource<bool>? _enableBluetoothTcs;

    /// <summary>
    /// Meant to run once at startup. A second call breaks into an attached debugger and then
    /// replaces the instance anyway.
    /// </summary>
    public static void Init()
    {
        if (Current != null)
        {
            Debugger.Break();
        }

        Current = new BridgeService();
    }

    /// <summary>
    /// These stay null until OnStartCore creates them. Which ones exist depends on the platform:
    /// Classic and Le only on non-Windows real devices, Usb only on Windows. Web and Sim exist
    /// everywhere.
    /// </summary>
    private IController? ControllerClassic { get; set; }
    private IController? ControllerLe { get; set; }
    private IController? ControllerWeb { get; set; }
    private IController? ControllerUsb { get; set; }
    private IController? ControllerSim { get; set; }

    public IBluetoothAdmin Admin { get; set; }

    /// <summary>
    /// Returns the controller of the selected bridge. With no selection it breaks into the debugger
    /// and returns null.
    /// </summary>
    private IController? GetController()
    {
        if (BridgeData.Current.CurrentBridge is null)
        {
            Debugger.Break();
            return null;
        }

        return GetController(BridgeData.Current.CurrentBridge);
    }

    /// <summary>
    /// Checks run in a fixed order: Simulation, then either WiFi mode (both use the web
    /// controller), then Usb. Anything else counts as Bluetooth. For example, a Bluetooth bridge
    /// whose ProdKey passes IsEsp32 gets ControllerLe, and any other gets ControllerClassic. The
    /// result can be null when the matching controller was not created on this platform.
    /// </summary>
    private IController? GetController(Bridge bridge)
    {
        if (bridge == null)
        {
            Debugger.Break();
            return null;
        }

        if (bridge.Runtime.ConnectionMethod == BridgeConnectionMethod.Simulation)
            return ControllerSim;

        if (bridge.Runtime.ConnectionMethod == BridgeConnectionMethod.Wifi_AP)
            return ControllerWeb;

        if (bridge.Runtime.ConnectionMethod == BridgeConnectionMethod.Wifi_STA)
            return ControllerWeb;

        if (bridge.Runtime.ConnectionMethod == BridgeConnectionMethod.Usb)
            return ControllerUsb;

        if (ProductId.IsEsp32(bridge.Runtime.ProdKey))
        {
            return ControllerLe;
        }

        return ControllerClassic;
    }

    /// <summary>
    /// Becomes true on the first OnStartCore call, which uses it to do the one-time setup.
    /// </summary>
    public bool IsInitialized => Admin != null;

    public BridgeStorageCollection MyStorage
    {
        get { return _storage; }
    }

    /// <summary>
    /// Posts the state message to the main thread, so subscribers run later, not inside the caller.
    /// </summary>
    private void OnChanged()
    {
        MainThread.BeginInvokeOnMainThread(() => { SelmerelMessaging.Current.Send(new Messages.BridgeState()); });
    }

    public Bridge? GetLastConnectedBridge()
    {
        return _storage.GetLastConnectedBridge();
    }

    /// <summary>
    /// Private so that only Init builds the instance. Controllers and storage are deliberately not
    /// created here but in OnStartCore.
    /// </summary>
    private BridgeService()
    {
        _bridgeHelper = new BridgeUpdateHelper();
        _reconnector = new BridgeReconnector();
        _userActions = new BridgeUserActions();
        _userActions.Init();
    }

    /// <summary>
    /// Runs one connect attempt from start to finish. There are three outcomes: a connected,
    /// initialised bridge; a teardown through Disconnect plus OnControllerDisconnected; or a Close
    /// followed by a reconnect or error dialogs. It is called only from the loop in Connect.
    /// </summary>
    private async Task Connect2(Bridge bridge)
    {
        // Returns quietly while a disconnect or unpair runs, and also if another attempt is still
        // active.
        if (_connectCts != null || _disconnectCts != null || _unpairCts != null)
        {
            Logger.Warn(TAG, "Already connecting => return");
            return;
        }

        // Read before the try block so the finally block can still use it after any early return.
        var pairing = bridge.Runtime.ScanFlags.HasFlag(BridgeScanFlags.Pairing);

        try
        {
            _connectCts = new CancellationTokenSource();

            var reconnector = bridge.Runtime.ConnectSource == BridgeConnectSource.Reconnector;
            var offline = GetOffline();

            Logger.Info(TAG, $"reconnector:{reconnector}, offline:{offline}");

            // In offline mode the pending request queue is reset before connecting. A reconnector
            // request arriving while offline breaks into the debugger but still continues.
            if (offline)
            {
                if (reconnector)
                {
                    Debugger.Break();
                }

                CoreService.Current.ResetRequestQueue();
            }

            Logger.Info(TAG, $"bridge:{bridge}");

            // An existing link is torn down first. A reconnector request gives up here instead;
            // the return still passes through finally, which clears _connectCts.
            if (BridgeData.Current.IsConnected)
            {
                Logger.Info(TAG, $"IsConnected!, BridgeData.Current.CurrentBridge:{BridgeData.Current.CurrentBridge}");

                if (reconnector)
                {
                    Debugger.Break();
                    return;
                }

                var controllerToDisconnect = GetController();

                BridgeData.Current.CurrentBridge.OnBeginDisconnecting();
                Logger.Info(TAG, "conectedController.Disconnect started...");
                // CancellationToken.None keeps the old link's teardown from being aborted when
                // this connect is cancelled.
                await controllerToDisconnect.Disconnect(CancellationToken.None);
                Logger.Info(TAG, "conectedController.Disconnect finished.");
                BridgeData.Current.CurrentBridge.OnEndDisconnecting();

                // Called with no arguments, it clears the current bridge, and because offline
                // defaults to false it also starts the reconnector.
                OnControllerDisconnected();
                await Task.Delay(1500);
                Logger.Info(TAG, "after wait1");
            }

            var isIOS = SystemInfo.Current.IsIOS;
            // GetController can return null. A null here throws at Open, and the outer catch then
            // logs it.
            var controller = GetController(bridge)!;

            controller.Open();
            bridge.OnBeginConnecting();
            var address = bridge.Runtime.ConnectionAddress;
            Logger.Info(TAG, "address:" + address);

            // If the connect call throws, result keeps this initial instance, and its Success
            // value decides the branches below.
            var result = new ConnectResult();

            try
            {
                // Real devices on iOS wait 2 s before connecting. The wait can be cancelled, and
                // cancellation lands in the OperationCanceledException handler.
                if (isIOS && !bridge.Simulation)
                {
                    Logger.Info(TAG, "BEFORE DELAY2 2000!");
                    await Task.Delay(2000, _connectCts.Token);
                    Logger.Info(TAG, "AFTER DELAY2 2000!");
                }

                // Clearing first means GetErrors below reports only this attempt.
                controller.ClearErrors();

                // Controllers that implement IController2 connect through WifiConnect and then log
                // in. All others use a plain Connect.
                var controller2 = controller as IController2;
                if (controller2 != null)
                {
                    var ap = bridge.Runtime.ConnectionMethod == BridgeConnectionMethod.Wifi_AP;
                    var user = bridge.Runtime.ConnectSource == BridgeConnectSource.User;
                        
                    Logger.Info(TAG, $"ap:{ap}, user:{user}");

                    controller2.LoggedIn = false;
                    result = await controller2.WifiConnect(ap, user, address, bridge.Name, _connectCts.Token);
                }
                else
                {
                    result = await controller.Connect(address, _connectCts.Token);
                }

                if (result.Success)
                {
                    // When the controller reports an address different from the one used, it is
                    // stored on the bridge as its NetworkAddress.
                    if (!string.IsNullOrEmpty(result.Address))
                    {
                        Logger.Info(TAG, $">>>>>>> UPDATING Bridge Address: {address} => {result.Address} >>>>>>>>>>>.");
                        bridge.NetworkAddress = result.Address;
                    }

                    if (controller2 != null)
                    {
                        var login = await WebLogin(controller2, bridge, _connectCts.Token);
                        controller2.LoggedIn = login;

                        // A failed login marks the bridge as Disconnecting and clears Success, so
                        // the code below tears the link down instead of just closing it.
                        if (!login)
                        {
                            bridge.Runtime.State |= BridgeState.Disconnecting;
                            result.Success = false;
                        }
                    }
                }
            }
            catch (OperationCanceledException e)
            {
                // Errors are cleared on cancellation, so the error list stays empty and no dialog
                // is shown further down.
                Logger.Warn(TAG, e); // when user cancels it is fine.
                controller.ClearErrors();
            }
            catch (Exception e)
            {
                Logger.Warn(TAG, e);
            }

            var connected = result.Success;
            var disconecting = bridge.Runtime.State.HasFlag(BridgeState.Disconnecting);

            Logger.Info(TAG, $"connected:{connected}, disconecting:{disconecting}");

            // Errors are copied before OnEndConnecting so they reflect the connect attempt alone.
            var errors = controller.GetErrors().ToList();
            bridge.OnEndConnecting(connected);

            if (connected && !disconecting)
            {
                // Selected before any command goes out, which also makes it the bridge that
                // ProcessInitResult writes to.
                SelectBridge(bridge);

                CoreService.Current.ValidateTalkback();
                CoreService.Current.BinModeSet(false);

                InitResult? initResult = null;
                try
                {
                    // Version probe: up to 10 tries, with a 100 ms cancellable pause after each
                    // null reply. The loop stops at the first non-null reply, but the init
                    // commands run even if all 10 tries fail.
                    for (var index = 0; index < 10; index++)
                    {
                        Logger.Info(TAG, $"Check Version {index}...");
                        BoxCommand versionCheck = new BoxCommand() { IsNoTargetCommand = true, SendToFront = true };
                        versionCheck.AddParam(1002, null);
                        var vcres = await CoreService.Current.Async_SendCommand(
                            1002, versionCheck, _connectCts, 500);
                        if (vcres != null)
                        {
                            Logger.Info(TAG, $"vcres:{vcres}");
                            break;
                        }
                        else
                            await Task.Delay(100, _connectCts.Token);
                    }

                    var isBinModeDisabled = AppFeatures.Dev.BinModeDisable;
                    Logger.Info(TAG, "call SendInitCommandsAsync...");
                    // A null result or a cancellation leaves initResult null, and the attempt is
                    // then handled as failed.
                    initResult = await CoreService.Current.SendInitCommandsAsync(isBinModeDisabled, _connectCts);
                    Logger.Info(TAG, "called SendInitCommandsAsync");
                }
                catch (OperationCanceledException e)
                {
                    Logger.Warn(TAG, e);
                }

                if (initResult != null)
                {
                    Logger.Info(TAG, ">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
                    Logger.Info(TAG, $"version:{initResult.Version} apikey set:{!string.IsNullOrEmpty(initResult.ApiKey)}");
                    Logger.Info(TAG, "<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");

                    // Esp32Uuid comes from the connect result; the other fields come from the init
                    // reply.
                    ProcessInitResult(result.Esp32Uuid, initResult);

                    // Storage is updated and saved before the last-connected preferences are
                    // written.
                    _storage.OnConnected(bridge);
                    Save();

                    SelmerelPref.last_connected_id = bridge.Identifier;
                    SelmerelPref.last_connected_name = bridge.Name;

                    // Initializing and VersionReceived bracket OnControllerConnected, which also
                    // resets the reconnector and clears offline mode.
                    CoreService.Current.SetState(CoreServiceState.Initializing);
                    BridgeData.Current.FirmwareVersion = initResult.Version;


                    OnControllerConnected();



                    CoreService.Current.SetState(CoreServiceState.VersionReceived);

                    // In BLE debug mode the command debugger page is pushed and
                    // OnConnectedWithVersion is skipped.
                    if (AppFeatures.Dev.BleDebug)
                    {
                        var commandDebuggerPage = new CommandDebuggerPage();
                        SelmerelNavigation.Current.PushAsync(commandDebuggerPage);
                        return;
                    }

                    _bridgeHelper.OnConnectedWithVersion();

                    return;
                }

                // Reached only when initResult is null: the link is up but not initialised, so it
                // is torn down.
                disconecting = true;
            }

            // The teardown path clears errors, so no dialog is shown. Passing offline false to
            // OnControllerDisconnected makes it start the reconnector afterwards.
            if (disconecting)
            {
                errors.Clear();
                Logger.Info(TAG, "controller.Disconnect started...");
                
                try
                {
                    await controller.Disconnect(CancellationToken.None);
                }
                catch (Exception e)
                {
                    Logger.Error(TAG, e);
                }
                
                Logger.Info(TAG, "controller.Disconnect finished.");

                OnControllerDisconnected(bridge, false);
                return;
            }

            Logger.Info(TAG, "controller.Close...");

            // A plain failure closes the controller without a Disconnect call.
            controller.Close();

            // Failed reconnector attempts restart the reconnector without showing dialogs.
            if (reconnector)
            {
                Reconnect();
                return;
            }

            if (!errors.Any())
            {
                // should happen only when user cancels during initialization.
                return;
            }

            Logger.Info(TAG, "prepare errors for user...");

            var errorUiBuilder = new StringBuilder();

            foreach (var e in errors)
            {
                errorUiBuilder.AppendLine($"{e}");
                Logger.Info(TAG, $"ERROR:{e}");
            }

            // Errors fall into three groups: BlueMode, Bluetooth link failures and WiFi connect
            // failures.
            var blueMode = errors.Any(e => e.Type == ControllerErrorType.BlueMode);

            var bluetoothConnect = errors.Any(e =>
                e.Type == ControllerErrorType.Platform ||
                e.Type == ControllerErrorType.Connect ||
                e.Type == ControllerErrorType.DiscoverServices ||
                e.Type == ControllerErrorType.RequestMtu ||
                e.Type == ControllerErrorType.EnableReceive);

            var wifi = errors.Any(e => e.Type == ControllerErrorType.WifiConnect);

            // A BlueMode error counts as special only for light products. For any other product it
            // is turned into a plain Bluetooth failure. For example, BlueMode on a non-light
            // ProdKey shows the generic connect-failed alert instead of the BlueMode prompt.
            if (blueMode && !ProductId.IsLight(bridge.Runtime.ProdKey))
            {
                blueMode = false;
                bluetoothConnect = true;
            }

            try
            {
                // Choosing OK retries through Connect. Because _connectCts is still set at this
                // point, Connect records the bridge in _bridgeToConnect, and the loop that started
                // this attempt runs it next. The return skips the error log.
                if (blueMode)
                {
                    var b = await SelmerelNavigation.Current.CreateAlert()
                        .SetMessage(Localization.Current.sidebar_connect_bluemode)
                        .DisplayConfirmationOkCancel();
                    if (b)
                    {
                        Connect(bridge);
                    }

                    return;
                }
                // The Bluetooth and WiFi alerts are independent, so one failure can show both in
                // turn.
                if (bluetoothConnect)
                {
                    await DisplayBridgeConnectFailed(bridge.Name, bridge.Runtime.ProdKey, errorUiBuilder.ToString());
                }

                if (wifi)
                {
                    var message = string.Format(LocalizationTodo.DevTODO("The WIFI Connection to {0} failed. Try to reboot your device."), bridge.Name);
                    await SelmerelNavigation.Current.DisplayAlert(message);
                }
            }
            catch (Exception e)
            {
                // Exceptions from the dialogs go to Tiamat.ShitHappens, so the error log below is
                // still written.
                Tiamat.ShitHappens(e);
            }

            //
            //  error log
            //
            var errorLogBuilder = new StringBuilder();
            foreach (var e in errors)
            {
                errorLogBuilder.AppendLine($"type:{e.Type}, description:{e.Description}");
                errorLogBuilder.AppendLine("------------");
            }

            var errorLog = errorLogBuilder.ToString();

            Logger.Info(TAG, ">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
            Logger.Info(TAG, "errorLog:" + errorLog);
            Logger.Info(TAG, "<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");
        }
        catch (Exception e)
        {
            Logger.Warn(TAG, e);
        }
        finally
        {
            // Clearing this in finally, on every exit path, is what lets the next connect,
            // disconnect or unpair proceed.
            _connectCts = null;

            // After an Android pairing attempt the paired list is read again from the OS and
            // listeners are told.
            if (SystemInfo.Current.IsAndroid & pairing)
            {
                InvalidateMyBridges();
                OnChanged();
            }
        }
    }

    /// <summary>
    /// Login state machine over the web controller. Each loop sends the current request, waits up
    /// to 5 s for a reply and moves state by the parsed reply. With both keys set: the opening
    /// request gets PleaseLogin, then APP_KEY is sent, Welcome comes back, API_KEY is sent, and
    /// LoginSuccess ends the loop with true. If either key is empty, it asks the user for a PIN
    /// instead.
    /// </summary>
    private async Task<bool> WebLogin(IController2 controller2, Bridge? bridge, CancellationToken token)
    {
        Logger.Info(TAG);
        var app_key = Wifi.APP_KEY;
        var api_key = bridge?.ApiKey;
        Logger.Info(TAG, "app_key set:" + !string.IsNullOrEmpty(app_key) + ", api_key set:" + !string.IsNullOrEmpty(api_key));

        var loginState = ControllerLoginState.None;

        // The opening request sent on the first pass. Later passes replace it with the key or PIN
        // request.
        var loginRequest = "s0=0\n";
        var result = true;

        for (;;)
        {
            Logger.Info(TAG, ">>>>>>>>>>> login loop >>>>>>>>>>>");

            Logger.Info(TAG, $"loginState:{loginState}");
            var request = Encoding.UTF8.GetBytes(loginRequest);
            var response = await controller2.SendAsync(request).WaitForTaskWithTimeout2(5_000, token, "web.login");
            var loginResponse = ControllerLoginResponseParser.Parse(response);
            Logger.Info(TAG, $"response:{response}, loginResponse:{loginResponse}");

            // No reply within the timeout fails the login at once.
            if (response == null)
            {
                Debugger.Break();
                result = false;
                break;
            }

            // Keys are used only from the None state. One missing key sends the flow to the PIN
            // prompt.
            if (loginResponse == ControllerLoginResponse.PleaseLogin && loginState == ControllerLoginState.None)
            {
                if (string.IsNullOrEmpty(app_key) || string.IsNullOrEmpty(api_key))
                {
                    loginState = ControllerLoginState.Pin;
                }
                else
                {
                    loginState = ControllerLoginState.AppKey;
                }
            }
            else if (loginResponse == ControllerLoginResponse.Welcome && loginState == ControllerLoginState.AppKey)
            {
                loginState = ControllerLoginState.ApiKey;
            }
            else if (loginResponse == ControllerLoginResponse.LoginSuccess)
            {
                loginState = ControllerLoginState.Success;
            }
            else if (loginResponse == ControllerLoginResponse.LoginIncorrect)
            {
                loginState = ControllerLoginState.Failed;
            }

            Logger.Info(TAG, $"loginState:{loginState}");

            // If the first reply does not ask for a login, the state stays None and the loop ends
            // with result still true.
            if (loginState == ControllerLoginState.None)
            {
                break;
            }

            if (loginState == ControllerLoginState.Failed)
            {
                result = false;

                // Clearing the stored ApiKey makes the next WebLogin for this bridge take the PIN
                // path.
                bridge.ApiKey = null;

                break;
            }

            if (loginState == ControllerLoginState.Success)
            {
                result = true;
                break;
            }

            var needGetPin = false;
            switch (loginState)
            {
                case ControllerLoginState.AppKey:
                    loginRequest = "APP_KEY=" + app_key;
                    needGetPin = false;
                    break;
                        
                case ControllerLoginState.ApiKey:
                    loginRequest = "API_KEY=" + api_key;
                    needGetPin = false;
                    break;
                        
                case ControllerLoginState.Pin:
                    loginRequest = string.Empty;
                    needGetPin = true;
                    break;
            }

            // The PIN prompt runs between sends. An empty or cancelled entry ends the loop without
            // changing result.
            if (needGetPin)
            {
                    
                var pin = await BridgeTools.DisplaySelmerelBoxAppPairingPinPrompt(bridge.Name);

                if (string.IsNullOrEmpty(pin))
                {
                    break;
                }

                loginRequest = "PIN=" + pin;
            }
        }

        return result;
    }

    /// <summary>
    /// Tears down the current link, or cancels a running connect and leaves the teardown to
    /// Connect2. The offline flag is written before any early return, so even a cancelled or busy
    /// call records it.
    /// </summary>
    private async Task Disconnect2(bool offline)
    {
        Logger.Info(TAG, $"offline:{offline}");

        try
        {
            //
            //                  stop web polling if needed
            //
            if (CoreService.Current.State == CoreServiceState.Online)
            {
                CoreService.Current.SetState(CoreServiceState.VersionReceived);
                CoreService.Current.SetState(CoreServiceState.Offline);
            }
            
            SetOffline(offline);

            //
            //  cancel connect
            //
            if (_connectCts != null)
            {
                Logger.Info(TAG, "========= Connecting => Disconnecting =============");

                BridgeData.Current.CurrentBridge?.OnBeginDisconnecting();
                _connectCts.Cancel();

                //  that part of disconnect will be called in Connect2
                return;
            }

            //
            //  already disconnecting?
            //
            if (_disconnectCts != null || _unpairCts != null)
            {
                Logger.Warn(TAG, "busy");
                return;
            }

            // The firmware broadcaster is stopped only for an offline disconnect.
            if (offline)
            {
                FirmwareBroadcaster.Current.Stop();
            }

            _disconnectCts = new CancellationTokenSource();

            // With no current bridge only the reconnector is stopped, and finally still clears
            // _disconnectCts.
            if (BridgeData.Current.CurrentBridge is null)
            {
                _reconnector?.Stop();
                return;
            }

            var controller = GetController()!;

            if (controller == null)
            {
                Debugger.Break();
            }

            BridgeData.Current.CurrentBridge.OnBeginDisconnecting();

            var disconnected = await controller.Disconnect(_disconnectCts.Token);

            Logger.Info(TAG, $"disconnected:{disconnected}");

            // With offline true this stores offline mode; with false it starts the reconnector.
            OnControllerDisconnected(null, offline);
        }
        catch (Exception e)
        {
            Logger.Error(TAG, e);
        }
        finally
        {
            _disconnectCts = null;
        }
    }

    /// <summary>
    /// Removes a bridge. Bluetooth bridges are unpaired through Admin behind a wait popup.
    /// Simulated bridges, and bridges without Bluetooth, count as removed at once.
    /// </summary>
    private async Task UnpairImpl(Bridge bridge)
    {
        Logger.Info(TAG, $"bridge:{bridge}");

        try
        {
            // Unpairing is refused while any connect, disconnect or unpair is running;
            // DisconnectAndUnpair waits for these first.
            if (_connectCts != null || _disconnectCts != null || _unpairCts != null)
            {
                Logger.Warn(TAG, "busy");
                return;
            }

            _unpairCts = new CancellationTokenSource();

            if (!bridge.Runtime.State.HasFlag(BridgeState.Paired))
            {
                Debugger.Break();
            }

            var removed = false;

            if (!bridge.Simulation && bridge.CanBluetooth())
            {
                var popup = new SelmerelProgressPopup()
                {
                    Message = Localization.Current.general_please_wait
                };

                SelmerelNavigation.Current.ShowPopup(popup);
                removed = await Admin.Unpair2(bridge.BluetoothAddress);
                SelmerelNavigation.Current.ClosePopup(popup);
            }
            else
            {
                removed = true;
            }

            if (removed)
            {
                // If it was the last connected bridge, the stored last-connected id and name are
                // blanked and the selection is cleared.
                if (bridge.Identifier.Equals(SelmerelPref.last_connected_id))
                {
                    SelmerelPref.last_connected_id = "";
                    SelmerelPref.last_connected_name = "";
                    BridgeData.Current.CurrentBridge = null;
                }

                var isIOS = SystemInfo.Current.IsIOS;
                // Simulated, iOS and non-Bluetooth bridges are dropped from storage directly.
                // Other bridges are resynced from the OS paired list, which should no longer
                // contain the unpaired device.
                if (bridge.Simulation || isIOS || !bridge.CanBluetooth())
                {
                    _storage.ForgetBridge(bridge);
                    Save();
                }
                else
                {
                    InvalidateMyBridges();
                }

                OnChanged();
            }
            else
            {
                // A false result from Unpair2 shows the alert that asks the user to remove the
                // bond in system settings.
                await DisplayUnpairUnsupported();
            }
        }
        catch (Exception e)
        {
            Logger.Error(TAG, e);
        }
        finally
        {
            _unpairCts = null;
        }
    }

    public IEnumerable<BridgeViewModel> GetBridges()
    {
        return _storage.GetBridges();
    }

    public BridgeViewModel? GetBridgeByName(string name)
    {
        return _storage.GetByName(name);
    }

    public BridgeViewModel? GetBridgeById(string id)
    {
        return _storage.GetById(id);
    }

    /// <summary>
    /// Copies the init reply onto the selected bridge and does nothing if none is selected. ApiKey
    /// is replaced even when the reply's key is empty, and WebLogin reads this value on the next
    /// connect.
    /// </summary>
    private void ProcessInitResult(uint uuid, InitResult result)
    {
        if (BridgeData.Current.CurrentBridge == null)
        {
            return;
        }

        Logger.Info(TAG, $"uuid:{uuid}, api key set:{!string.IsNullOrEmpty(result.ApiKey)}");

        var bridge = BridgeData.Current.CurrentBridge;
        bridge.Runtime.Esp32Uuid = uuid;
        bridge.Runtime.WifiStatus = result.WifiStatus;
        bridge.Runtime.NodeStatus = result.NodeStatus;
        bridge.ApiKey = result.ApiKey;
    }

    public void OnBridgeBatteryInfoReceived(int batteryLevel, bool isCharging)
    {
        // Assumes a selected bridge, because of the null-forgiving operator. Wireless charging is
        // set when the product id equals 46.
        var isWirelessCharging = BridgeData.Current.CurrentBridge!.Runtime.ProdKey.ProdId == 46;
        var batteryUpdateData =
            new BatteryUpdateData(false, isCharging, batteryLevel, isWirelessCharging);
        BridgeData.Current.CurrentBridge.Runtime.BatteryUpdate = batteryUpdateData;
    }

    /// <summary>
    /// async void, so callers cannot await it. The first call builds the controllers and storage.
    /// Later calls either check that an AP-mode link is still valid or try to reconnect.
    /// </summary>
    public async void OnStartCore(bool withPause)
    {
        Logger.Info(TAG, $"withPause:{withPause}, IsInitialized:{IsInitialized}, BridgeData.Current.IsConnected:{BridgeData.Current.IsConnected}");

        if (!IsInitialized)
        {
            ControllerWeb = new WifiController();
            ControllerSim = new SimController();

            // Virtual devices get only the simulated admin, with no Bluetooth or USB controllers.
            // Windows gets a USB controller and the simulated admin. All other platforms get BLE
            // and classic controllers from the factory and the platform admin.
            if (SystemInfo.Current.VirtualDevice)
            {
                Admin = new SimBluetoothAdmin();
            }
            else
            {
                var connectionFactory = SelmerelContainer.Current.Resolve<IConnectionFactory>();

                if (SystemInfo.Current.IsWindows)
                {
                    ControllerUsb = connectionFactory.CreateController(ControllerType.USB);
                    Admin = new SimBluetoothAdmin();
                }
                else
                {
                    ControllerLe = connectionFactory.CreateController(ControllerType.BLE);
                    ControllerClassic = connectionFactory.CreateController(ControllerType.BT);
                    Admin = SelmerelContainer.Current.Resolve<IBluetoothAdmin>();
                }
            }

            Admin.Init(this, BluetoothAdminContext.CreateForBridge());
            ControllerWeb.Init(this);
            ControllerSim.Init(this);
            ControllerClassic?.Init(this);
            ControllerLe?.Init(this);
            ControllerUsb?.Init(this);

            // Storage is loaded from preferences, using the paired list and the last connected id
            // and name.
            _storage = new BridgeStorageCollection();
            _storage.Load(SelmerelPref.paired_devices, SelmerelPref.last_connected_id, SelmerelPref.last_connected_name);
        }

        // An AP-mode connection is kept only while the phone is still joined to the bridge's own
        // SSID. Otherwise it is disconnected without going offline, which starts the reconnector.
        if (BridgeData.Current.IsConnected)
        {
            var ap = BridgeData.Current.CurrentBridge.LastConnectionMethod == BridgeConnectionMethod.Wifi_AP;
        
            Logger.Info(TAG, $"ap:{ap}");
        
            if (ap)
            {
                var currentSsid = await WifiNativeTools.GetCurrentNetwork(CancellationToken.None, false);
                var bridgeSssid = BridgeName.ToSsid(BridgeData.Current.CurrentBridge.Name);
                var notInBridgeSsid = currentSsid != bridgeSssid;
                
                Logger.Info(TAG, $"currentSsid:{currentSsid}, bridgeSssid:{bridgeSssid}, notInBridgeSsid:{notInBridgeSsid}");
                
                if (notInBridgeSsid)
                {
                    Disconnect(false, "on start core, not in ap");
                    return;
                }
            }

            Logger.Info(TAG, "Connected and can exit OnStartCore");
            return;
        }

        var isIOS = SystemInfo.Current.IsIOS;

        var result = true;

        // Done silently with no feedback. A false result skips the paired-list refresh but still
        // reaches Reconnect.
        if (!isIOS)
        {
            //  on iOS it can cause issues if we query bluetoth status before core is entirely loaded. Weird but true.
            result = await CheckBluetoothStatus(false);
        }

        if (result)
        {
            InvalidateMyBridges();
        }

        // The optional 7 s pause delays the reconnector's start.
        if (withPause)
        {
            await Task.Delay(7_000);
            Logger.Info(TAG, "After 7000 delay");
        }

        Reconnect();
    }

    /// <summary>
    /// Makes stored Bluetooth bridges match the OS paired list and saves the result at once.
    /// </summary>
    private void InvalidateMyBridges()
    {
        var bluetoothDevices = Admin.GetPairedBridges();
        _storage.InvalidateMyBluetoothBridges(bluetoothDevices);
        Save();
    }

    /// <summary>
    /// The bridge's radio pin is applied only when saving is on, the saved pin is non-zero and it
    /// differs from the global pin. For example, saved 1234 with a global 0 sets 1234 and deletes
    /// all lights; saved 0 changes nothing.
    /// </summary>
    private void SelectBridge(Bridge bridge)
    {
        Logger.Info(TAG);

        if (bridge.SaveRadioPin && bridge.SavedRadioPin != 0 && bridge.SavedRadioPin != SelmerelPref.sp_radiopin)
        {
            CoreService.Current.SetRadioPin_FromSelectBridge(bridge.SavedRadioPin);
            DataService.Instance.DeleteAllLights();
        }

        BridgeData.Current.CurrentBridge = bridge;
    }

    /// <summary>
    /// Saves only when the current bridge opted in to saving its pin and the value actually
    /// changed.
    /// </summary>
    public void UpdateCurrentBridgeRadioPin(int pin)
    {
        Logger.Info(TAG, $"pin:{pin}");

        if (!BridgeData.Current.IsConnected)
        {
            return;
        }

        if (BridgeData.Current.CurrentBridge.SaveRadioPin)
        {
            if (BridgeData.Current.CurrentBridge.SavedRadioPin != pin)
            {
                BridgeData.Current.CurrentBridge.SavedRadioPin = pin;
                Save();
            }
        }
    }

    /// <summary>
    /// async void entry point for connecting. A user request first disconnects with offline set, so
    /// no reconnector is started. A request in pairing state then tells the reconnector and clears
    /// offline mode.
    /// </summary>
    public async void Connect(Bridge bridge)
    {
        Logger.Info(TAG, $"bridge:{bridge}");

        if (bridge.Runtime.ConnectSource == BridgeConnectSource.User)
        {
            await Disconnect(true, "connect from user");

            if (bridge.Runtime.State.HasFlag(BridgeState.Pairing))
            {
                _reconnector.OnPair();
                SetOffline(false);
            }
        }

        // Latest request wins. If a connect is running, the bridge is only stored and this call
        // returns. The running call's loop then connects it after the current attempt. For
        // example, with A running and B then C requested, C runs next and B is dropped.
        _bridgeToConnect = bridge;
        if (_connectCts != null)
        {
            return;
        }

        while (_bridgeToConnect != null)
        {
            var b = _bridgeToConnect;
            _bridgeToConnect = null;
            _connectTask = Connect2(b);
            await _connectTask;
        }
    }

    /// <summary>
    /// The message is only logged.
    /// </summary>
    public async Task Disconnect(bool offline = false, string? message = null)
    {
        Logger.Info(TAG, $"offline:{offline}, message:{message}");
        await Disconnect2(offline);
    }

    private async Task DisplayUnpairUnsupported()
    {
        await SelmerelNavigation.Current.DisplayAlert(
            LocalizationTodo.DevTODO("Please use device Bluetooth settings to remove bonding for this BTB"));
    }

    /// <summary>
    /// The product name is formatted in, with an extra line for light products. The raw error text
    /// is appended only when IsNext is set.
    /// </summary>
    private async Task DisplayBridgeConnectFailed(string name, ProductKey key, string? errorString = null)
    {
        Logger.Info(TAG, $"name:{name}, key:{key}");

        var light = ProductId.IsLight(key);
        var string_format = Localization.Current.sidebar_connect_failed;
        var failed = string.Format(string_format, name, light ? Localization.Current.sidebar_connect_failed_btb_addendum : "");

        if (SystemInfo.Current.IsNext && errorString != null)
        {
            failed += Environment.NewLine + Environment.NewLine + errorString;
        }

        await SelmerelNavigation.Current.DisplayAlert(failed);
    }

    /// <summary>
    /// async void: asks for confirmation, then disconnects if needed and unpairs.
    /// </summary>
    public async void Unpair(Bridge bridge)
    {
        Logger.Info(TAG);

        if (!await ConfirmUnpair(bridge))
        {
            return;
        }

        await DisconnectAndUnpair(bridge);
    }

    /// <summary>
    /// For real Bluetooth bridges the device must be paired according to the OS, and an exception
    /// counts as not paired. The platform must also support unpairing. Only then is the user asked.
    /// </summary>
    public async Task<bool> ConfirmUnpair(Bridge bridge)
    {
        Logger.Info(TAG);

        if (bridge.CanBluetooth() && !bridge.Simulation)
        {
            var isPaired = false;
            try
            {
                isPaired = Admin.IsPaired(bridge.BluetoothAddress);
            }
            catch (Exception e)
            {
                Logger.Error(TAG, e);
            }

            if (!isPaired)
            {
                Logger.Error(TAG, (bridge.Name + " is not paired"));
                return false;
            }

            isPaired = Admin.IsUnpairSupported();
            if (!isPaired)
            {
                await DisplayUnpairUnsupported();
                return false;
            }
        }

        return await SelmerelNavigation.Current.DisplayConfirmationAlert();
    }

    /// <summary>
    /// A connected or connecting bridge is disconnected first. When a connect was running,
    /// Disconnect2 only cancels it, so its task is awaited until its finally clears _connectCts.
    /// Otherwise UnpairImpl's busy guard would refuse to run.
    /// </summary>
    public async Task DisconnectAndUnpair(Bridge bridge)
    {
        if (bridge.Runtime.State.HasFlag(BridgeState.Connected) || bridge.Runtime.State.HasFlag(BridgeState.Connecting))
        {
            await Disconnect2(true);

            var connectTask = _connectTask;
            if (_connectCts != null && connectTask != null)
            {
                await connectTask;
            }
        }

        await UnpairImpl(bridge);
    }

    /// <summary>
    /// Runs on the main thread. A pending EnableBluetooth receives the new state and is cleared.
    /// Otherwise, adapter on starts the reconnector and adapter off disconnects without offline
    /// mode.
    /// </summary>
    public void OnControllerAdapterStateChanged(bool on)
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            Logger.Info(TAG, $"on:{on}");

            if (_enableBluetoothTcs != null)
            {
                _enableBluetoothTcs.SetResult(on);
                _enableBluetoothTcs = null;
            }
            else
            {
                if (on)
                {
                    Reconnect();
                }
                else
                {
                    Disconnect(false);
                }
            }
        });
    }

    private bool IsBluetoothEnabled()
    {
        var result = Admin.IsBluetoothEnabled();

        Logger.Info(TAG, $"result:{result}");

        return result;
    }

    /// <summary>
    /// The completion source is set before the request, so the adapter callback has something to
    /// complete. The result arrives through OnControllerAdapterStateChanged.
    /// </summary>
    private async Task<bool> EnableBluetooth()
    {
        _enableBluetoothTcs = new TaskCompletionSource<bool>();

        Admin.EnableBluetooth();
        return await _enableBluetoothTcs.Task;
    }

    /// <summary>
    /// Returns whether Bluetooth can be used. The Bluetooth permission is always required, and
    /// Android also needs admin and location. Without feedback it only reports the state. With
    /// feedback it alerts on non-Android platforms, and on Android it asks to enable the adapter.
    /// </summary>
    public async Task<bool> CheckBluetoothStatus(bool feedback)
    {
        var isAndroid = SystemInfo.Current.IsAndroid;
        Logger.Info(TAG, $"android:{isAndroid}");

        var hasBluetoothPermission = await PermissionChecker.Check(SelmerelPermission.Bluetooth, feedback);

        var hasBlueetoothAdminPermission = true;
        var hasLocationPermission = true;
        if (isAndroid)
        {
            hasBlueetoothAdminPermission =
                await PermissionChecker.Check(SelmerelPermission.BluetoothAdmin, feedback);
            
            hasLocationPermission =
                await PermissionChecker.Check(SelmerelPermission.Location, feedback);
        }
        
        Logger.Info(TAG, $"b:{hasBluetoothPermission}, ba:{hasBlueetoothAdminPermission}, l:{hasLocationPermission}");
        
        bool permissionsGood = hasBluetoothPermission && hasBlueetoothAdminPermission && hasLocationPermission;
        if (!permissionsGood)
        {
            return false;
        }

        var enabled = IsBluetoothEnabled();
        Logger.Info(TAG, $"enabled:{enabled}");
        
        if (enabled)
        {
            return true;
        }

        if (!feedback)
        {
            return false;
        }

        if (!isAndroid)
        {
            await SelmerelNavigation.Current.DisplayAlert(LocalizationTodo.bluetooth_interface_is_disabled_or_permission_to_it_not_granted);
            return false;
        }

        var enableConfirmation =
            await SelmerelNavigation.Current.DisplayConfirmationAlert(Localization.Current.connection_bluetooth_disabled);

        Logger.Info(TAG, $"enableConfirmation:{enableConfirmation}");

        if (!enableConfirmation)
        {
            return false;
        }

        var popup = new SelmerelProgressPopup()
        {
            Message = LocalizationTodo.enabling_bluetooth_interface
        };

        SelmerelNavigation.Current.ShowPopup(popup);

        var task = EnableBluetooth();

        // The enable request gets at most 10 s. On timeout, enabled stays false and the failure
        // alert is shown. The completion source stays set, so the next adapter change completes it
        // instead of triggering a reconnect.
        var winner = await Task.WhenAny(task, Task.Delay(10_000));

        SelmerelNavigation.Current.ClosePopup(popup);

        if (task == winner)
        {
            enabled = task.Result;
            Logger.Info(TAG, $"EnableBluetooth finished. enabled:{enabled}");
        }
        else
        {
            Logger.Info(TAG, "EnableBluetooth timeout");
        }

        if (!enabled)
        {
            await SelmerelNavigation.Current.DisplayAlert(LocalizationTodo.failed_to_enable_bluetooth_interface);
        }

        return enabled;
    }

    /// <summary>
    /// Dropped when no bridge is selected. Bluetooth controllers get a trailing newline and
    /// telegram encoding; other controllers get plain UTF-8 bytes.
    /// </summary>
    public void Send(string request)
    {
        if (BridgeData.Current.CurrentBridge == null)
        {
            return;
        }

        var controller = GetController();

        byte[] packageBytes;
        if (controller is ControllerBluetooth)
        {
            request += "\n";
            packageBytes = BinModeHelper.EncodeTelegram(request);
        }
        else
        {
            packageBytes = Encoding.UTF8.GetBytes(request);
        }

        controller.Send(packageBytes);
    }

    public async Task UploadSpecificVersion(FirmwareVersion version)
    {
        Logger.Info(TAG);
        await _bridgeHelper.UploadSpecificVersion(version);
    }

    public FirmwareVersion? GetBridgeLatestVersionForAutoUpdate()
    {
        Logger.Info(TAG);
        return BridgeUpdateTools.GetLatestVersionForAutoUpdate();
    }

    public async Task ResumeUpdate()
    {
        Logger.Info(TAG);
        await _bridgeHelper.ResumeUpdate();
    }

    /// <summary>
    /// async void: ReadyForOnline holds while the possible radio pin warning is shown, then the
    /// state moves to Online.
    /// </summary>
    public async void GoOnline()
    {
        Logger.Info(TAG);

        CoreService.Current.SetState(CoreServiceState.ReadyForOnline);

        await RadioPinWarning();

        CoreService.Current.SetState(CoreServiceState.Online);

    }

    /// <summary>
    /// Warns only when the global radio pin is 0 and the reconnector's last try count is 0.
    /// </summary>
    private async Task RadioPinWarning()
    {
        Logger.Info(TAG);

        var tryCount = _reconnector.ReconnectTryCountLast;

        if (SelmerelPref.sp_radiopin == 0 && tryCount == 0)
        {
            var message = Localization.Current.sidebar_connect_radio_pin_zero;
            await SelmerelNavigation.Current.DisplayAlert(message);
        }
    }

    /// <summary>
    /// Serialises storage into the paired devices preference and overwrites the previous value.
    /// </summary>
    public void Save()
    {
        SelmerelPref.paired_devices = _storage.Save();
    }

    private void OnControllerConnected()
    {
        Logger.Info(TAG);

        // Auto BPM stays off for anything that is not a box, whatever the preference says.
        // OnControllerDisconnected sets it back to the preference.
        TapSyncHelper.NoAutoBpm = SelmerelPref.no_auto_bpm || !BridgeData.Current.IsBox();

        _reconnector.Reset();
        SetOffline(false);
        OnChanged();
        DataService.Instance.OnControllerConnected();
    }

    /// <summary>
    /// Central teardown. It closes the controller, clears the selection and firmware version,
    /// resets the bridge runtime state, notifies listeners, then either records offline mode or
    /// starts the reconnector. With no bridge given it uses the current one.
    /// </summary>
    private void OnControllerDisconnected(Bridge? bridge = null, bool offline = false)
    {
        try
        {
            Logger.Info(TAG, ">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
            Logger.Info(TAG, ">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
            Logger.Info(TAG, ">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
            Logger.Info(TAG, ">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
            Logger.Info(TAG, ">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
            Logger.Info(TAG, $"offline:{offline}");
            
            // Controller close and clearing the selection run under the lock. Close errors are
            // swallowed so the selection is always cleared.
            lock (_locker)
            {
                if (bridge == null)
                {
                    bridge = BridgeData.Current.CurrentBridge;
                }

                if (bridge != null)
                {
                    var controller = GetController(bridge);

                    try
                    {
                        controller?.Close();
                    }
                    catch
                    {
                    }
                }

                if (BridgeData.Current.CurrentBridge != null)
                {
                    BridgeData.Current.FirmwareVersion.SetInvalid();
                    BridgeData.Current.CurrentBridge.Runtime.BatteryUpdate = null;
                    BridgeData.Current.CurrentBridge = null;
                }
            }

            // With no bridge at all, the notifications and reconnect below are skipped.
            if (bridge == null)
            {
                return;
            }

            bridge.OnEndDisconnecting();
            bridge.Runtime.Esp32Uuid = 0;

            _bridgeHelper.OnDisconnected();
            bridge.OnDisconnected();

            if (CoreService.Current.State == CoreServiceState.Online)
            {
                CoreService.Current.SetState(CoreServiceState.VersionReceived);
                CoreService.Current.SetState(CoreServiceState.Offline);
            }

            OnChanged();

            DataService.Instance.OnControllerDisconnected();
            TapSyncHelper.NoAutoBpm = SelmerelPref.no_auto_bpm;

            // This choice decides whether the app reconnects by itself after a disconnect.
            if (offline)
            {
                SetOffline(true);
            }
            else
            {
                Reconnect();
            }
        }
        catch (Exception e)
        {
            Tiamat.ShitHappens(e);
        }
    }

    public void Reconnect()
    {
        Logger.Info(TAG);
        _reconnector.Start();
    }

    /// <summary>
    /// Stored in preferences, so it persists across calls and is what Connect2 reads through
    /// GetOffline.
    /// </summary>
    public void SetOffline(bool offline)
    {
        Logger.Info(TAG, $"offline:{offline}");
        SelmerelPref.offline_mode = offline;
    }

    public bool GetOffline()
    {
        return SelmerelPref.offline_mode;
    }

    public void OnResponse(string response)
    {
        CoreService.Current.OnResponse(response);
    }

    /// <summary>
    /// A connect in flight is cancelled at once on the calling thread. The teardown itself is
    /// posted to the main thread.
    /// </summary>
    public void OnPeripheralDisconnected(bool offline)
    {
        Logger.Info(TAG, $"offline:{offline}");
        _connectCts?.Cancel();
        MainThread.BeginInvokeOnMainThread(() =>
        {
            OnControllerDisconnected(null, offline);
        });
    }
}
