/*
 * Turns app actions such as programs, scenes, delayed release, discovery and bridge settings into
 * BoxCommand requests and pushes them onto a CoreServiceQueue, while a few commands go straight to
 * the bridge service as raw strings. Bridge replies arrive as XML in OnResponse, are parsed into
 * CoreServiceResponse items, and are first offered to the pending async requests in
 * AsyncRequestRegistry; if none matches, each param is routed to the status and Info2 handlers
 * that update CoreServiceStatus, preferences and bridge runtime data. SetState drives the
 * connection lifecycle: it starts or stops background workers, cancels pending async requests when
 * going Offline, and publishes an OnlineState message on entering or leaving Online. Init must run
 * first, because it stores the bridge service and creates the Current instance that callers use.
 * _cache and _lastProgram hold the last program sent, so editor sends can carry only differences,
 * and the release timer fields hold one pending delayed release.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace JaldaLin
{
    /// <summary>
    /// The constructor has no access modifier, so it is private, and Init is the only way to create
    /// an instance and assign Current.
    /// </summary>
    public class CoreService
    {
        /// <summary>
        /// Pending async requests keyed by param. Async_SendRawString and Async_SendCommand
        /// register and unregister entries, Async_OnProcessResponse completes them, and
        /// Async_OnSetState cancels them all on Offline.
        /// </summary>
        AsyncRequestRegistry _async_requests;
        /// <summary>
        /// Counts Async_SendCommand timeouts since the last success or state change. When it
        /// reaches 10, the bridge is disconnected.
        /// </summary>
        int _asyncTimeoutCount;
        #region ================= Class level constant declarations =================

        /// <summary>
        /// Singleton assigned by Init. A second Init call replaces it with a fresh instance.
        /// </summary>
        static public CoreService Current;

        //======================================================================
        // Private constants
        //======================================================================
        const string TAG = "CoreService/CoreService";

        /// <summary>
        /// Static, so Init must set it before any instance sends. SendRawString and
        /// OnBridgeBatteryInfoReceived forward to it.
        /// </summary>
        private static IBridgeService _bridgeService;

        /// <summary>
        /// Debug logger, you can use it for example in network integration tests
        /// </summary>
        public ICoreServiceLogger CoreServiceLogger;

        /// <summary>
        /// Wizard use it. All responses request are bypassed to this delegate.
        /// </summary>
        public bool CommandDebuggerActive;


        /// <summary>
        /// One-shot timer armed by StartReleaseTimer. Its callback runs on a timer thread, which is
        /// why TransmitReleaseTimerHandler moves the actual send to the main thread.
        /// </summary>
        Timer _transmitReleaseTimer;

        /// <summary>
        /// Created in the constructor, started on ReadyForOnline and stopped on VersionReceived.
        /// </summary>
        ICoreServiceInformer _informer;

        /// <summary>
        /// Clone of the program waiting for a delayed release. Null means no release is pending,
        /// which IsDelayedReleaseDone relies on.
        /// </summary>
        private IProgram _transmitReleaseProgram;




        #endregion

        #region ================= Class level variables =================

        //======================================================================
        // Private variables
        //======================================================================

        /// <summary>
        /// Buffers all preinit requests
        /// </summary>
        CoreServiceQueue _requestQueue;

        /// <summary>
        /// Environment.TickCount value at which the armed release timer is due, compared in
        /// IsDelayedReleaseDone.
        /// </summary>
        int _releaseTimerStopTimestamp;

        /// <summary>
        /// Cache of last program. We sending only changed paramas and skip unchanged.
        /// </summary>
        BoxCommand _cache;

        /// <summary>
        /// Clone of the last program sent by SendProgram, SendProgramFromEditor or a caller of
        /// GetCachedProgram. ClearCache resets it.
        /// </summary>
        IProgram _lastProgram;
        #endregion


        //======================================================================
        // Properties
        //======================================================================

        /// <summary>
        ///  Gets and sets a value indicating whether high priority renderer should be used. This mode prevents bridge to broadcast layers and firmware.
        /// </summary>
        public bool HighPriority;


        /// <summary>
        /// Created by Status_OnInit and then mutated in place by the Status_* handlers. The Status
        /// property exposes this same object.
        /// </summary>
        CoreServiceStatus _status;

        /// <summary>
        /// Changed only through SetState, which skips repeated values. It starts as Offline.
        /// </summary>
        public CoreServiceState State { get; private set; }

        /// <summary>
        /// Holds no value of its own: both accessors read and write
        /// BridgeData.Current.FirmwareVersion.
        /// </summary>
        public FirmwareVersion FirmwareVersion
        {
            get {

                return BridgeData.Current.FirmwareVersion;
            }
            set {

                BridgeData.Current.FirmwareVersion = value;
            }
        }


        #region Constructors and destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CoreService"/> class.
        /// </summary>
        CoreService()
        {
            Logger.Info(TAG, "");

            // Set before anything else, so the first SetState call compares against Offline.
            State = CoreServiceState.Offline;

            // The queue receives this instance, so this object must exist before any command is
            // pushed.
            _requestQueue = new CoreServiceQueue(this);

            _informer = new CoreServiceInformerAsync();

            // _status must exist before any response or state handler touches Status.Link or
            // Status.Crmx.
            Status_OnInit();

            // The timer is created without a due time and stays idle until StartReleaseTimer calls
            // Change.
            _transmitReleaseTimer = new Timer(TransmitReleaseTimerHandler);

            // Writes a fresh FirmwareVersion into the shared BridgeData through the property
            // setter.
            FirmwareVersion = new FirmwareVersion();

            // Creates the async registry that every Async_* method dereferences.
            Async_Init();
        }

        /// <summary>
        /// Stores the bridge service before constructing, because the new instance reaches it
        /// through the static field. Calling Init again pauses an attached debugger and then builds
        /// a new Current anyway.
        /// </summary>
        public static void Init(IBridgeService bridgeService)
        {
            _bridgeService = bridgeService;

            if (Current != null)
            {
                Debugger.Break();
            }

            Current = new CoreService();
        }

        #endregion

        /// <summary>
        /// Raised by OnResponse with the raw XML only while CommandDebuggerActive is set. In that
        /// mode the response skips parsing, the queue and every handler.
        /// </summary>
        public event Action<string> DebugResponse;


        //=============================================================================================================
        #region Async requests
        //=============================================================================================================

        void Async_Init()
        {
            _async_requests = new AsyncRequestRegistry();
        }

        /// <summary>
        /// Sends a raw string and waits for a reply that the registry matches to param. It returns
        /// that reply, throws TaskCanceledException if cts is canceled, and throws TimeoutException
        /// when timeout milliseconds pass without a reply. Example: timeout 2000 with no reply
        /// means the delay finishes first and TimeoutException is thrown.
        /// </summary>
        public async Task<CoreServiceResponse> Async_SendRawString(int param, string s, CancellationTokenSource cts, int timeout)
        {
            var request = new AsyncRequest(cts);
            // Registration happens before sending, so a reply that arrives immediately still finds
            // its request.
            _async_requests.Register(param, request);

            Logger.Info(TAG, $"param:{param}, s:{s}");

            try
            {
                Task<CoreServiceResponse> task = request.TCS.Task;

                SendRawString(s);

                // WhenAny never throws, even when the delay ends canceled, so the outcome is
                // decided by the checks that follow.
                await Task.WhenAny(task, Task.Delay(timeout, cts.Token));

                // Cancellation is checked before completion, so a reply that lands in the same
                // moment as a cancel is discarded.
                if (cts.Token.IsCancellationRequested)
                {
                    throw new TaskCanceledException();
                }

                if (task.IsCompleted)
                {
                    return task.Result;
                }

                throw new TimeoutException();
            }
            finally
            {
                // Unregistering in finally means a reply arriving after a timeout finds no request
                // and falls through to the per-param handlers in ProcessResponse.
                _async_requests.UnRegister(param);
            }
        }

        /// <summary>
        /// Same flow as Async_SendRawString, but it goes through the request queue and returns null
        /// instead of throwing on cancel or timeout. A negative timeout waits for the reply task
        /// with no delay race. Other exceptions are logged and rethrown.
        /// </summary>
        public async Task<CoreServiceResponse> Async_SendCommand(int param, BoxCommand command, CancellationTokenSource cts, int timeout = 1500)
        {
            try
            {
                var request = new AsyncRequest(cts);
                _async_requests.Register(param, request);

                try
                {
                    Task<CoreServiceResponse> task = request.TCS.Task;

                    SendCommand(command);

                    if (timeout < 0)
                    {
                        // Only the reply task is awaited here, so the await ends only when that
                        // task completes.
                        await task;
                    }
                    else
                    {
                        await Task.WhenAny(task, Task.Delay(timeout, cts.Token));
                    }

                    if (cts.Token.IsCancellationRequested)
                    {
                        Logger.Info(TAG, "1. canceled");
                        throw new TaskCanceledException();
                    }

                    if (task.IsCompleted)
                    {
                        // A successful reply clears the run of consecutive timeouts.
                        _asyncTimeoutCount = 0;
                        return task.Result;
                    }
                }
                finally
                {
                    _async_requests.UnRegister(param);
                }

                // Reached only on timeout: a cancel throws above and a reply returns above.
                // Example: nine timeouts in a row leave the count at 9, and the tenth makes it 10,
                // which triggers the disconnect below.
                _asyncTimeoutCount++;

                Logger.Info(TAG, $"timeout: _asyncTimeoutCount:{_asyncTimeoutCount}");

                if (_asyncTimeoutCount >= 10)
                {
                    Logger.Info(TAG, "#########################################################################");
                    Logger.Info(TAG, "#########################################################################");
                    Logger.Info(TAG, "#########################################################################");

                    // Disconnects the bridge after too many consecutive unanswered requests. The
                    // counter is not reset here; the resulting SetState calls reset it.
                    BridgeService.Current.Disconnect(false, "max async timeout count");
                }
            }
            catch (TaskCanceledException)
            {
                // canceled
            }
            catch (Exception ex)
            {
                // Anything other than cancellation is logged and rethrown to the caller.
                Logger.Warn(TAG, ex);
                throw;
            }

            // Both cancellation and timeout end here, so callers must handle a null response.
            return null;
        }

        /// <summary>
        /// Returns true when AsyncRequestRegistry.Get finds a pending request for this response.
        /// ProcessResponse then skips per-param handling for the whole response. TrySetResult
        /// ignores a second completion of the same request.
        /// </summary>
        public bool Async_OnProcessResponse(CoreServiceResponse response)
        {
            AsyncRequest request = _async_requests.Get(response);
            if (request == null)
            {
                return false;
            }

            request.TCS.TrySetResult(response);
            return true;
        }

        /// <summary>
        /// Runs on every real state change. Going Offline cancels each pending request's token
        /// source, which ends the Task.Delay races in the Async_Send* methods and makes them report
        /// cancellation.
        /// </summary>
        void Async_OnSetState()
        {
            _asyncTimeoutCount = 0;

            if (State == CoreServiceState.Offline)
            {
                foreach (AsyncRequest request in _async_requests.GetAll())
                {
                    request.CTS.Cancel();
                }
            }
        }

        #endregion


        /// <summary>
        /// Afterwards the next SendProgramFromEditor sends the full command, and GetCachedProgram
        /// returns a default program.
        /// </summary>
        public void ClearCache()
        {
            _lastProgram = null;
            _cache = null;
        }

        /// <summary>
        /// Applies a new lifecycle state and its side effects, and does nothing if the state is
        /// unchanged.
        /// </summary>
        public void SetState(CoreServiceState state)
        {
            Logger.Info(TAG, $"{State} >>> {state}");

            if (state == State)
            {
                return;
            }

            // notify is false when leaving Online and true when entering Online. Example: Online
            // to Offline sends OnlineState(false), Initializing to Online sends OnlineState(true),
            // and Offline to Initializing sends nothing.
            bool? notify = null;
            if (State == CoreServiceState.Online)
            {
                notify = false;
            }

            State = state;

            if (State == CoreServiceState.Online)
            {
                notify = true;
            }

            SystemInfo.Current.IsOnline = State == CoreServiceState.Online;

            // A new connection attempt marks firmware and standby data invalid, so values from the
            // previous bridge are not treated as current.
            if (state == CoreServiceState.Initializing)
            {
                FirmwareVersion.SetInvalid();
                PowerSchemePref.StandbyOffValid = false;
                PowerSchemePref.StandbyOnValid = false;
            }
            else if (state == CoreServiceState.ReadyForOnline)
            {
                // Only the informer starts at this stage; the other workers wait for Online.
                StartInformerBackgroundWorker();
            }
            else if (state == CoreServiceState.Online)
            {
                StartBackgroundWorkers();
            }
            else if (state == CoreServiceState.VersionReceived)
            {
                // VersionReceived stops every worker, including the informer. The Offline branch
                // below does not call StopBackgroundWorkers.
                StopBackgroundWorkers();
            }
            else if (state == CoreServiceState.Offline)
            {
                // Going offline notifies the queue, invalidates the firmware version and resets
                // the RF link and beat interval.
                _requestQueue.Offline();
                FirmwareVersion.SetInvalid();
                Status_OnOfflineState();
            }

            // Runs after State is assigned, so its Offline check sees the new state.
            Async_OnSetState();

            if (notify != null)
            {
                // The message goes out last, after workers, preferences and pending requests have
                // been updated.
                SelmerelMessaging.Current.Send(new Messages.OnlineState(notify.Value));
            }
        }

        /// <summary>
        /// Returns a clone so the caller can edit it without changing the cache. If nothing was
        /// cached, it returns a new program with default values.
        /// </summary>
        public IProgram GetCachedProgram()
        {
            if (_lastProgram != null)
            {
                return DataService.CreateClonedProgram(_lastProgram, false);
            }

            IProgram program = ProgramEntity.Create();
            program.SetDefaultValues();
            return program;
        }

        /// <summary>
        /// Sends one copy of command per uuid, each with its own target and a 603 param chosen from
        /// the params it already has. Zero or one command goes through SendCommandsBatch, and two
        /// or more go through MultiUuidSenderAsync. AckReceiver is switched to fast mode in every
        /// case.
        /// </summary>
        public void SendCommandForLights(IEnumerable<long> uuids, BoxCommand command)
        {
            var commandsToSend = new List<BoxCommand>();

            foreach (long uuid in uuids)
            {
                // A separate BoxCommand is built per uuid, so each gets its own 603 param and
                // target.
                var c = new BoxCommand(command);

                if (c.Params.ContainsKey(611))
                {
                    // Pauses an attached debugger; without one, execution simply continues.
                    Debugger.Break();
                }

                if (c.IsNoTargetCommand)
                {
                    Debugger.Break();
                }

                // The 603 value is chosen in priority order and formatted as two hex digits.
                // Example: a command holding 2060 or 24 gets "0E", one holding only 601 gets "0D",
                // and any other targeted command without 611 gets "01".
                if (c.Params.ContainsKey(2060) || c.Params.ContainsKey(24))
                {
                    c.AddParam(603, $"{14:X2}");
                }
                else if (c.Params.ContainsKey(601))
                {
                    c.AddParam(603, $"{13:X2}");
                }
                else
                {
                    if (!c.Params.ContainsKey(611) && !c.IsNoTargetCommand)
                    {
                        c.AddParam(603, $"{1:X2}");
                    }
                }

                if (!c.IsNoTargetCommand)
                {
                    ITarget target = TargetFactory.Create(uuid);
                    c.AddTarget(target);
                }

                commandsToSend.Add(c);
            }

            // This also covers an empty uuid list, which SendCommandsBatch ignores.
            if (commandsToSend.Count < 2)
            {
                SendCommandsBatch(commandsToSend);
            }
            else
            {
                MultiUuidSenderAsync.SendCommands(commandsToSend);
            }

            AckReceiver.Current.FastMode();
        }


        /// <summary>
        /// Builds the handshake command that is sent ahead of queued requests and has no target.
        /// Extra params are added for Wi-Fi bridges, for light versus other bridges, and for binary
        /// mode.
        /// </summary>
        BoxCommand CreateInitCommand(bool bin)
        {
            int someSetting1 = 1879034875;

            Logger.Info(TAG, $"bin:{bin}");

            bool isLightMega = BridgeData.Current.IsLight();
            bool isWifi = BridgeData.Current.IsArtWifi();
            int debugLevel = SystemInfo.Current.DeveloperMode ? 1 : 1;

            int rfRegion = (int)SelmerelPref.sp_rf_region;
            int talkbackValue = IsTalkbackEnabled ? 1 : 0;
            int radioPin = SelmerelPref.sp_radiopin;
            string appPass = Wifi.APP_KEY;

            var command = new BoxCommand
            {
                IsNoTargetCommand = true,
                SendToFront = true
            };

            command.AddParam(2015, someSetting1);
            command.AddParam(1002, null);
            command.AddParam(1000, 0);
            command.AddParam(2004, debugLevel);
            command.AddParam(2031, rfRegion);
            command.AddParam(2006, talkbackValue);
            command.AddParam(63, radioPin);

            if (isWifi)
            {
                command.AddParam(2909, null);
                command.AddParam(2903, appPass);
                command.AddParam(2922, null);
            }

            if (isLightMega)
            {
                command.AddParam(130, null);
            }
            else
            {
                command.AddParam(1500, 0);
            }

            // Param 0 is added only when binary mode was requested by SendInitCommandsAsync.
            if (bin)
            {
                command.AddParam(0, 1);
            }

            Logger.Info(TAG, $"command:{command}");



            return command;


        }

        /// <summary>
        /// Runs the init handshake and returns an InitResult, or null on any failure. A timeout
        /// makes Async_SendCommand return null, so response.Get throws and the catch returns null,
        /// just as it does for an invalid version or a parse error.
        /// </summary>
        public async Task<InitResult> SendInitCommandsAsync(
            bool binModeDisable,
            CancellationTokenSource cts = null)
        {
            Logger.Info(TAG, $"binModeDisable:{binModeDisable}");

            try
            {
                bool connectionMethod = BridgeData.Current.CurrentBridge.Runtime.ConnectionMethod == BridgeConnectionMethod.Bin;
                // Binary mode is used only when the bridge connects by Bin and the caller did not
                // disable it.
                bool bin = connectionMethod && !binModeDisable;

                Logger.Info(TAG, $"bin:{bin}");

                var initCommand = CreateInitCommand(bin);

                if (cts == null)
                {
                    // Without a caller's source, only the 5000 ms timeout can end the wait.
                    cts = new CancellationTokenSource();
                }

                // Registered under 1002, the param that carries the firmware version string in the
                // reply.
                var response = await Async_SendCommand(1002, initCommand, cts, 5000);

                // RF link
                var rfLink = response.Get(1000);

                // FW Version
                var versionString = response.Get(1002);

                // Base freq
                var baseFreqValue = response.Get(1500);

                bool talkbackEnabled = response.Get(2006) == "1";
                var radioPin = response.Get(2004);
                var htResult = response.Get(2031);

                var wifiStr = response.Get(2909);
                var nodeStr = response.Get(2922);
                var appkeyStr = response.Get(2903);

                Logger.Info(TAG, "versionString:" + versionString);

                var version = new FirmwareVersion(versionString);

                // Throwing here leads to the catch below, so an unreadable version yields null.
                if (!version.Valid)
                {
                    throw new Exception("Invalid version");
                }

                // Set only after a valid version, so a failed handshake leaves the binary-mode
                // flag unchanged.
                BinModeHelper.Enabled = bin;

                // The RF link from the handshake goes through the same handler as an unsolicited
                // 1000 param.
                this.Info2_OnResponse(null, null, rfLink);

                // Missing or empty status strings produce default structs instead of being parsed.
                var wifiStatus = string.IsNullOrEmpty(wifiStr) ? new wifi_status_for_app_t() : WifiInterop.ParseWifiStatus(wifiStr);
                var nodeStatus = string.IsNullOrEmpty(nodeStr) ? new node_status_for_app_t() : NodeInterop.ParseNodeStatus(nodeStr);

                return new InitResult(version, wifiStatus, nodeStatus, appkeyStr);
            }
            catch (Exception ex)
            {
                Logger.Warn(TAG, ex);
                return null;
            }
        }

        /// <summary>
        /// Updates the local flag first, then tells the bridge with a raw string that bypasses the
        /// request queue.
        /// </summary>
        public void BinModeSet(bool enabled)
        {
            Logger.Info(TAG, $"enabled:{enabled}");
            BinModeHelper.Enabled = enabled;
            SendRawString(enabled ? "s0=1" : "s0=0");
        }

        public void ResetRequestQueue()
        {
            _requestQueue.Reset();
        }

        void StartInformerBackgroundWorker()
        {
            Logger.Info(TAG, "");
            _informer.Start();
        }

        /// <summary>
        /// async void, so SetState returns before this finishes. LayersBroadcaster starts only
        /// after the firmware scheduler's activation completes.
        /// </summary>
        async void StartBackgroundWorkers()
        {
            Logger.Info(TAG, "");

            DataService.Instance.Lights_RetriesToUpdatedAt();
            AckReceiver.Current.Start();


            FirmwareBroadcaster.Current.Activate();
            await FirmwareBroadcastScheduler.Current.Activate();


            LayersBroadcaster.Current.Start();
        }

        void StopBackgroundWorkers()
        {
            Logger.Info(TAG, "");

            // Null-conditional on the informer, unlike the other workers, which are reached
            // through their Current instances.
            _informer?.Stop();
            LayersBroadcaster.Current.Stop();

            FirmwareBroadcaster.Current.Deactivate();
            FirmwareBroadcastScheduler.Current.Deactivate();
            AckReceiver.Current.Stop();

        }

        /// <summary>
        /// Sends a setup command to a SetWizard target. position is zero-based here and sent
        /// one-based, so 0 is sent as 1.
        /// </summary>
        public void SelectSetWizardTarget(int size, int address, int position)
        {
            var commands = new BoxCommand();
            commands.AddTarget(TargetFactory.Create(TargetTypes.SetWizard, 0));
            commands.AddParam(58, size);
            commands.AddParam(59, address);
            commands.AddParam(57, position + 1);
            SendCommand(commands);
        }

        //
        // commands
        //

        public void SendCommand(
            BoxCommand command,
            bool allowRetransmit = true,
            int additionalLifespan = 0)
        {
            // Empty commands are dropped silently. Otherwise the command is wrapped with its
            // retransmit options and the connection flag as it is right now, and the queue decides
            // when it goes out.
            Logger.Info(TAG, $"command:{command}");

            if (command.Size == 0)
            {
                // NO DATA TO SEND
                return;
            }

            CoreServiceRequest request = new CoreServiceRequest(
                command,
                allowRetransmit,
                additionalLifespan,
                BridgeData.Current.IsConnected) {
                SendToFront = command.SendToFront
            };

            _requestQueue.PushRequest(request);
        }

        public void SendCommandsBatch(
            IEnumerable<BoxCommand> commands)
        {
            // An empty batch pushes nothing.
            if (!commands.Any())
            {
                return;
            }

            // All commands travel as one request object, so the queue handles them together.
            CoreServiceRequest request = new CoreServiceRequest(commands, BridgeData.Current.IsConnected);

            _requestQueue.PushRequest(request);
        }


        /// <summary>
        /// Builds a bridge command from a program. EffectId 999 becomes a layer-effect call;
        /// otherwise every program param is copied and 10002=0 is added when Effect is 3 or less.
        /// Targets are attached in both cases when the program has any.
        /// </summary>
        static BoxCommand BuildCommand(IProgram program)
        {

            BoxCommand command = new BoxCommand();
            
            if (program.EffectId == 999)
            {
                command = LayersCommander.BuildCallLayerEffectCommand(LayerEffect.Create(program));
            }
            else
            {
                foreach (var paramName in program.GetParamKeys())
                {
                    command.AddParam(paramName, program.GetParam(paramName));
                }

                if (program.Effect <= 3)
                {
                    command.AddParam(10002, 0);
                }
            }



            if (program.TargetCount > 0)
            {
                command.SetTargetList(program.TargetList);
            }

            return command;
        }

        /// <summary>
        /// Sends a program to the bridge
        /// </summary>
        /// <param name="program">Program to send</param>
        /// <param name="sendFull">
        /// Send full program if true.
        /// Send diffs between the last and the new program if false.
        /// </param>
        /// <param name="shortTimed">
        /// Send as short timed if true (normal RF speed).
        /// Send as short untimed if false (double RF speed, no ack).
        /// </param>
        public void SendProgramFromEditor(IProgram program, bool sendFull, bool shortTimed)
        {
            // Sends a program from the editor, either as a full command or as a diff against
            // _cache when sendFull is false. A null program pauses an attached debugger and sends
            // nothing.
            if (program == null)
            {
                Debugger.Break();
                return;
            }

            BoxCommand command = BuildCommand(program);

            // Editor sends never carry 10002, so neither the sent command nor _cache holds it.
            if (command.Params.ContainsKey(10002))
            {
                command.Params.Remove(10002);
            }

            // The diff is used only when a previous command is cached. The first send after
            // ClearCache or startup is always full.
            BoxCommand cachedCommand = (!sendFull && _cache != null) ? BoxCommandCache.BuildFilteredCommand(_cache, command) : command;
            cachedCommand.ShortTimed = shortTimed;

            SendCommand(cachedCommand);

            // The cache keeps the full command rather than the filtered one, so the next diff
            // compares against the complete last state.
            _cache = command;

            DataService.Instance.SaveLastProgram(program, null);
            // A clone is stored so later edits to the caller's program do not change the cache.
            _lastProgram = DataService.CreateClonedProgram(program, false);
        }

        /// <summary>
        /// Always sends the full command, keeping any 10002 param from BuildCommand, and refreshes
        /// the same caches as the editor path.
        /// </summary>
        public void SendProgram(IProgram program)
        {
            Logger.Info(TAG, $"program:{program}");

            BoxCommand command = BuildCommand(program);
            SendCommand(command);

            _cache = command;

            DataService.Instance.SaveLastProgram(program, null);
            _lastProgram = DataService.CreateClonedProgram(program, false);
        }

        public void SendReleaseProgram(IProgram program, int delay)
        {
            // -1 cancels any pending release, 0 cancels and sends at once, and any other delay
            // arms the timer, replacing a pending release.
            if (delay == -1)
            {
                StopReleaseTimer();
            }
            else if (delay == 0)
            {
                StopReleaseTimer();
                TransmitReleaseProgramF(program);
            }
            else
            {
                StartReleaseTimer(program, delay);
            }
        }

        void TransmitReleaseTimerHandler(object state)
        {
            // Takes the pending program and clears the field, so IsDelayedReleaseDone reports true
            // once the timer has fired.
            var program = _transmitReleaseProgram;
            _transmitReleaseProgram = null;

            MainThread.BeginInvokeOnMainThread(() =>
            {
                TransmitReleaseProgramF(program);
            });
        }

        /// <summary>
        /// This function transmits the release program.
        /// Sends the last program of every target in a single batch.
        /// </summary>
        void TransmitReleaseProgramF(IProgram program)
        {
            // Sends each chosen target its own last saved program, or defaults when none exists,
            // with crossfade forced to 1, all in one batch. Targets come from the program itself,
            // or else from the current selection.
            try
            {
                var batch = new List<BoxCommand>();

                var selectedTargets = new List<ITarget>();

                if (program.TargetCount > 0)
                {
                    //
                    // Draft program
                    //
                    selectedTargets.AddRange(program.TargetList);
                }
                else
                {
                    //
                    // Sending to real light
                    //
                    var targets = DataService.Instance.GetSelectedTargets();

                    // A single selected Tuning target means either the only light, or, when there
                    // are several, the Tuning target plus every non-Tuning target.
                    if (targets.Count() == 1 && targets.First().Type == TargetTypes.Tuning)
                    {
                        if (DataService.Instance.GetTargets().ToList().Count == 1)
                        {
                            // One light only
                            selectedTargets.Add(targets.First());
                        }
                        else
                        {
                            // Many lights
                            ITarget combineTarget = DataService.Instance.FindTarget(t => t.Type == TargetTypes.Tuning);
                            if (combineTarget != null)
                            {
                                selectedTargets.Add(combineTarget);
                            }

                            IEnumerable<ITarget> others = DataService.Instance.FindTargets(t => t.Type != TargetTypes.Tuning);
                            selectedTargets.AddRange(others);
                        }
                    }
                    else
                    {
                        selectedTargets.AddRange(targets);
                    }
                }


                
                //
                // Transmit release to all selected lights.
                //
                foreach (var target in selectedTargets)
                {
                    var prog = DataService.Instance.GetExistingLastProgram(target);

                    if (prog == null)
                    {
                        prog = ProgramEntity.Create();
                        prog.SetDefaultValues();
                    }

                    // The crossfade is set on the loaded program before it is built into a
                    // command.
                    prog.CrossfadeTime = 1;

                    var buildCommand = BuildCommand(prog);
                    buildCommand.AddTarget(target);
                    
                    batch.Add(buildCommand);
                }

                // The queue is reset before the release batch is pushed.
                _requestQueue.Reset();

                SendCommandsBatch(batch);
            }
            catch (Exception ex)
            {
                // Any exception is handed to Tiamat.ShitHappens and not rethrown to the timer or
                // the caller.
                Tiamat.ShitHappens(ex);
            }
        }

        /// <summary>
        /// Replaces any pending release. Example: TickCount 100000 and delay 3000 give a due time
        /// of 103000, and period -1 makes the timer fire once.
        /// </summary>
        void StartReleaseTimer(IProgram program, int delay)
        {
            StopReleaseTimer();
            _transmitReleaseProgram = DataService.CreateClonedProgram(program, false);
            _releaseTimerStopTimestamp = Environment.TickCount + delay;
            SystemThreadingTimerExtensions.Change(_transmitReleaseTimer, delay, -1);
        }

        void StopReleaseTimer()
        {
            // Clearing the program as well means a timer callback that still fires finds no
            // pending program.
            _transmitReleaseTimer.Stop();
            _transmitReleaseProgram = null;
        }

      

        /// <summary>
        /// Sends a raw request string to the bridge.
        /// </summary>
        /// <param name="request">Request to send.</param>
        public void SendRawString(string request)
        {
            // Logs to the optional debug logger and sends directly, bypassing the request queue
            // and its retransmit handling.
            CoreServiceLogger?.OnRequest(request);
            _bridgeService.Send(request);
        }

        public void StopTransmit(
            bool allowRetransmit = true,
            int additionalLifespan = 0)
        {
            // Sends a no-target 2000 command through the queue; StopTransmit forwards its
            // retransmit options to SendCommand.
            Logger.Info(TAG, $"allowRetransmit:{allowRetransmit}, additionalLifespan:{additionalLifespan}");

            var command = new BoxCommand
            {
                IsNoTargetCommand = true
            };

            command.AddParam(2000, null);
            SendCommand(command, allowRetransmit, additionalLifespan);
        }

        public bool IsBluetoothRequired()
        {
            bool isForeground = SystemInfo.Current.IsForeground;
            bool isUpdaetWorking = BridgeUpdater.Current.IsWorking;
            bool isFirmwareWorking = FirmwareBroadcaster.Current.IsWorking;

            // True while the app is in the foreground or while a bridge update or firmware
            // broadcast is running.
            return isForeground || isUpdaetWorking || isFirmwareWorking;
        }

        public bool IsDelayedReleaseDone()
        {
            // True when no release is pending or the timer is due within 200 ms. Example: due
            // 103000 and TickCount 102850 give -150, which is true; 102700 gives -300, which is
            // false. The int subtraction keeps this working across TickCount wraparound.
            return _transmitReleaseProgram == null || (Environment.TickCount - _releaseTimerStopTimestamp) > -200;
        }

        public void DiscoverLights()
        {
            Logger.Info(TAG, "");

            try
            {
                // Discovery is sent only while online and with talkback enabled; exceptions go to
                // Tiamat.ShitHappens.
                if (!SystemInfo.Current.IsOnline)
                {
                    return;
                }

                if (!IsTalkbackEnabled)
                {
                    return;
                }

                SendDiscoveryCommand(1);
            }
            catch (Exception ex)
            {
                Tiamat.ShitHappens(ex);
            }
        }

        public void SendDiscoveryCommand(int value)
        {
            Logger.Info(TAG, $"value:{value}");

            var command = new BoxCommand
            {
                IsNoTargetCommand = true
            };

            // The value goes out as param 500 in a no-target command; DiscoverLights always passes
            // 1.
            command.AddParam(500, value);

            SendCommand(command);
        }


        public void SetRadioPin_FromSelectBridge(int pin)
        {
            Logger.Info(TAG, $"pin:{pin}");

            // The pin should be chosen only while disconnected. The error is logged and the
            // debugger paused, but the pin is still saved.
            if (BridgeData.Current.IsConnected)
            {
                Logger.Error(TAG, "Impossible situation 2");

                Debugger.Break();
            }

            // true save request
            SelmerelPref.sp_radiopin = pin;
        }

        public void SetRadioPin_FromPopup(int pin)
        {
            Logger.Info(TAG, $"pin:{pin}");

            SelmerelPref.sp_radiopin = pin;
        }

        public void SendRadioPinCommand()
        {
            // Reads the saved pin and sends it as param 63 to a target flagged as a system
            // command, rather than as a no-target command.
            var a = SelmerelPref.sp_radiopin;

            Logger.Info(TAG, $"pin:{a}");

            var command = new BoxCommand();
            command.AddParam(63, a);

            ITarget target = TargetFactory.Create();
            target.IsSystemCommand = true;
            
            command.AddTarget(target);

            SendCommand(command);
        }

        public void SendDeleteAllLightsCommand()
        {
            Logger.Info(TAG, "");

            var command = new BoxCommand
            {
                IsNoTargetCommand = true
            };

            // A no-target command carrying param 524 with the string "00".
            command.AddParam(524, "00");

            SendCommand(command);
        }

        public void SendRebootCommand()
        {
            Logger.Info(TAG, "");

            // this is raw command to detect support on all version without bugs

            SendRawString("s1100=REBOOT");
        }

        /// <summary>
        /// All kind of bridges send BatteryInfo the same way
        /// </summary>
        public void OnBridgeBatteryInfoReceived(int batteryLevel, bool isCharging)
        {
            // Battery data is forwarded to the bridge service unchanged.
            _bridgeService.OnBridgeBatteryInfoReceived(batteryLevel, isCharging);
        }

        public void OnResponse(string xml)
        {
            // Handles one bridge reply: it logs it, hands it to the debugger if that mode is
            // active, parses it, reports success or failure to the queue, and then dispatches it.
            Logger.Info(TAG, "xml:" + xml);

            //
            // Handle commands from Wizard
            //
            CoreServiceLogger?.OnResponse(xml);
            if (CommandDebuggerActive)
            {
                DebugResponse?.Invoke(xml);
                return;
            }

            //
            // Parse Response.
            //
            CoreServiceResponse response = null;
            if (xml != null)
            {
                try
                {
                    // Parse errors are swallowed, so malformed XML counts the same as a null
                    // reply.
                    response = ParseResponse(xml);
                }
                catch
                {
                    // do nothing
                }
            }

            //
            // Validate response.
            //
            try
            {
                if (response == null)
                {
                    // A null or unparsable reply is reported to the queue as failed.
                    _requestQueue.ProcessResponse(false, true);
                }
                else
                {
                    // The queue is told about success before the async and per-param handlers run.
                    _requestQueue.ProcessResponse(true, false);
                    ProcessResponse(response);
                }
            }
            catch (Exception)
            {
                Debugger.Break();
            }
        }


        CoreServiceResponse ParseResponse(string xml)
        {
            // Each child of the root becomes one item, keyed by its tag parsed as a param number.
            // A root with no children yields an empty response, which still counts as a success in
            // OnResponse.
            var result = new CoreServiceResponse();

            var doc = new NanoXmlDocument(xml, true);
            var node = doc.Root;

            foreach (var n0 in node.Children)
            {
                var param = NanoXmlBase.ParseTag(n0.Tag);
                string stringValue = n0.Value;

                // 4004 items are kept only when one of the two BridgeUpdateTransfer checks accepts
                // the value; every other param is always kept.
                if (param == 4004)
                {
                    if (BridgeUpdateTransfer.IsResponse_SERVICE_FORMAT_FORMATTED(stringValue) ||
                        BridgeUpdateTransfer.IsResponse_SERVICE_FORMAT_FLASH_TEST_FAILED(stringValue))
                    {
                        var item0 = new CoreServiceResponseItem
                        {
                            Param = param,
                            Value = stringValue
                        };
                        result.Add(item0);
                    }
                }
                else
                {
                    var item = new CoreServiceResponseItem
                    {
                        Param = param,
                        Value = stringValue
                    };
                    result.Add(item);
                }
            }

            return result;
        }

        void ProcessResponse(CoreServiceResponse response)
        {
            // A response consumed by a pending async request is not also routed per param.
            if (Async_OnProcessResponse(response))
            {
                return;
            }

            foreach (var i in response)
            {
                ProcessResponseParam(i.Param, i.Value);
            }
        }

        /// <summary>
        /// Maps known params to Info2_OnResponse by argument position, or to status handlers.
        /// Example: 1004 fills the second argument, the battery slot. Params not listed are
        /// ignored.
        /// </summary>
        void ProcessResponseParam(int param, string value)
        {
            if (param == 127)
            {
                this.Info2_OnResponse(value);
            }
            else if (param == 1000)
            {
                Info2_OnResponse(null, null, value);
            }
            else if (param == 2000)
            {
                Status_OnStopTransmitReceived();
            }
            else if (param == 1004)
            {
                Info2_OnResponse(null, value);
            }
            else if (param == 5011)
            {
                Info2_OnResponse(null, null, null, null, value);
            }
            else if (param == 7004)
            {
                Info2_OnResponse(null, null, null, value);
            }
            else if (param == 1)
            {
                Status_OnDmxAddressReceived(value);
            }
            else if (param == 1511)
            {
                Info2_OnResponse(null, null, null, null, null, value);
            }
            else if (param == 1512)
            {
                Info2_OnResponse(null, null, null, null, null, null, value);
            }
        }


        /// <summary>
        /// Sends a scene to the bridge
        /// </summary>
        /// <param name="program">Program to send</param>
        /// <returns>List of sent programs.</returns>
        public IEnumerable<IProgram> SendScene(IProgram program)
        {
            // Groups scene programs that Program.AreEqual finds equal into one program with
            // several targets, then sends all submaster commands followed by all program commands
            // in one batch. It returns the merged programs.
            var toSendBrightnessBatch = new List<BoxCommand>();
            var toSendProgramCache = new List<IProgram>();
            var toSendProgramsBatch = new List<BoxCommand>();

            var ps = DataService.Instance.GetScenePrograms(program).ToList();

            // Example: A on set 1, B on set 2 equal to A, and C on set 3 give two programs, one
            // targeting sets 1 and 2 and one targeting set 3.
            while (true)
            {
                var sceneProgram = ps.FirstOrDefault();
                if (sceneProgram == null)
                {
                    break;
                }

                ps.RemoveAt(0);

                IProgram p = ProgramEntity.Create();
                // The scene program is copied into a new program so targets can be added without
                // changing the stored scene data.
                DataService.CloneProgramTo(sceneProgram, p, true);
                toSendProgramCache.Add(p);

                var target = PrepareTargetForSceneProgram(toSendBrightnessBatch, sceneProgram);
                p.AddTarget(target);

                // The loop runs over a copy because matches are removed from ps during it.
                foreach (var tsp in new List<ISceneProgram>(ps))
                {
                    if (Program.AreEqual(sceneProgram, tsp))
                    {
                        target = PrepareTargetForSceneProgram(toSendBrightnessBatch, tsp);
                        p.AddTarget(target);
                        ps.Remove(tsp);
                    }
                }

                var targets = p.TargetList;
                // Saves the scene program as the last program for every target merged into it.
                DataService.Instance.SaveLastProgram(sceneProgram, targets);
            }

            foreach (var p in toSendProgramCache)
            {
                BoxCommand c = BuildCommand(p);
                toSendProgramsBatch.Add(c);
            }

            var batch = new List<BoxCommand>();
            // Submaster brightness commands come first in the batch, ahead of the programs.
            batch.AddRange(toSendBrightnessBatch);
            batch.AddRange(toSendProgramsBatch);
            SendCommandsBatch(batch);

            return toSendProgramCache;
        }

        /// <summary>
        /// Program the sub-master info here.
        /// </summary>
        ITarget PrepareTargetForSceneProgram(List<BoxCommand> brightnessBatch, ISceneProgram sceneProgram)
        {
            // Resolves the scene's target by SetId. When the scene has a submaster, the value is
            // saved and a submaster command is added to brightnessBatch. The target is returned
            // either way.
            ITarget actualTarget = DataService.Instance.GetTarget(sceneProgram.SetId);
            if (sceneProgram.HasSubmaster)
            {
                MasterBrightnessPref.SetSubMaster(actualTarget, sceneProgram.Submaster, false);
                BoxCommand submasterCommand = MasterBrightnessCommander.SubMasterCreateCommand(actualTarget);
                brightnessBatch.Add(submasterCommand);
            }
            return actualTarget;
        }

        //=============================================================================================================
        #region Bridge status/statistics, TalkBackPlus, RF mode
        //=============================================================================================================

        public CoreServiceStatus Status => _status;

        void Status_OnInit()
        {
            // The link starts undefined and a CRMX status object is created, so the handlers can
            // mutate them in place.
            _status = new CoreServiceStatus
            {
                Link = CoreServiceRfLink.RF_LINK_UNDEF,
                Crmx = new CoreCrmxStatus()
            };
        }

        void Status_OnOfflineState()
        {
            // Offline resets the link to the value for 0 and clears the bridge-detected beat
            // interval.
            _status.Link = CoreServiceRfLinkFactory.FromInt32(0);

            TapSyncHelper.SetBridgeDetectedInterval(0);
        }




        /// <summary>
        /// Acts only when the link changes. A change into an idle link sends the auto-beat enable,
        /// and repeated idle reports do not.
        /// </summary>
        public void Status_OnRfLinkReceived(CoreServiceRfLink link)
        {
            if (_status.Link == link)
            {
                return;
            }

            _status.Link = link;

            if (CoreServiceRfLinkFactory.IsRfIdle(_status.Link))
            {
                Status_SendAutoBeatEnable();
            }
        }

        /// <summary>
        /// Sends auto-beat settings to each auto-beat target, unless auto BPM is off, the bridge is
        /// a light, or an older firmware (before 5.14.84 by CheckFirmwareVersion) has talkback
        /// enabled.
        /// </summary>
        void Status_SendAutoBeatEnable()
        {
            if (TapSyncHelper.NoAutoBpm)
            {
                return;
            }

            bool isLight = BridgeData.Current.IsLight();
            bool isNewBridge = BridgeData.Current.CheckFirmwareVersion(5, 14, 84);
            bool flag = SelmerelPref.talkbackplus;

            if (isLight)
            {
                return;
            }

            if (!isNewBridge && flag)
            {
                return;
            }

            var targets = DataService.Instance.GetAutoBeatTargets();
            if (!targets.Any())
            {
                return;
            }

            var batch = new List<BoxCommand>();
            foreach (var t in targets)
            {
                // "1" followed by config and fade as two hex digits each. Example: config 5 and
                // fade 16 give "10510".
                string s = $"1{t.AutoBeatConfig:X2}{t.AutoBeatFade:X2}";
                var c = new BoxCommand();
                c.AddParam(7007, s);
                c.AddTarget(t);
                batch.Add(c);
            }

            // Manual beat is switched off before the batch is pushed.
            TapSyncHelper.SetManualBeat(false);
            SendCommandsBatch(batch);
        }


        public void Status_OnStopTransmitReceived()
        {
            // A stop-transmit reply sets the link to transmit-idle directly, without the change
            // check or the auto-beat step in Status_OnRfLinkReceived.
            _status.Link = CoreServiceRfLink.RF_LINK_TX_IDLE;
        }

        public void Status_OnBatteryInfoReceived(string value)
        {
            int level;
            // A value containing "Charging" reports level 0. Otherwise "%" is removed and the rest
            // parsed, so "38%" gives 38 and anything unparsable gives 0.
            bool isCharging = value.Contains("Charging");

            if (isCharging)
            {
                level = 0;
            }
            else
            {
                value = value.Replace("%", "");
                level = int.TryParse(value, out level) ? level : 0;
                // 38%
            }

            OnBridgeBatteryInfoReceived(level, isCharging);
        }

        public void Status_OnDmxAddressReceived(string value)
        {
            // TryParse leaves 0 on failure, so an unreadable address is stored as 0.
            int.TryParse(value, out int a);
            _status.DMXAddress = a;
        }



        public void Status_OnCrmxStatusReceived(string value)
        {
            _status.Crmx.Parse(value);
        }

        public void Status_OnCrmxRssiReceived(string value)
        {
           // An unparsable RSSI is stored as 0.
           if (!int.TryParse(value, out int a))
            {
                a = 0;
            }

            _status.Crmx.Rssi = a;
        }


        /// <summary>
        /// Routes each non-null argument to its handler in a fixed order, so a caller can pass
        /// several values at once by position or by name.
        /// </summary>
        public void Info2_OnResponse(
            string info_127 = null,
            string batteryInfo_1004 = null,
            string rflink_1000 = null,
            string beat_tell_bpm_7004 = null,
            string utc_alarm_get_5011 = null,
            string crmx_get_status_1511 = null,
            string crmx_get_rssi_1512 = null,
            string wifi_status_2909 = null,
            string node_status_2922 = null)
        {
            //
            // Parse serial number
            //

            if (info_127 != null)
            {
                CoreServiceInformerHelper.ProcessInfoResponse(info_127);
            }

            if (batteryInfo_1004 != null)
            {
                Status_OnBatteryInfoReceived(batteryInfo_1004);
            }


            if (rflink_1000 != null)
            {
                CoreServiceRfLink link = CoreServiceRfLinkFactory.FromString(rflink_1000);
                Status_OnRfLinkReceived(link);
            }

            if (beat_tell_bpm_7004 != null)
            {
                TapSyncHelper.SetBridgeDetectedIntervalFromString(beat_tell_bpm_7004);
            }

            if (utc_alarm_get_5011 != null)
            {
                PowerSchemePref.ParseAlarmStatus(utc_alarm_get_5011);
            }

            if (crmx_get_status_1511 != null)
            {
                Status_OnCrmxStatusReceived(crmx_get_status_1511);
            }

            if (crmx_get_rssi_1512 != null)
            {
                Status_OnCrmxRssiReceived(crmx_get_rssi_1512);
            }

            if (wifi_status_2909 != null)
            {
                // Wi-Fi and node status are stored on the current bridge's runtime data;
                // ProcessResponseParam never passes these two arguments.
                wifi_status_for_app_t status = WifiInterop.ParseWifiStatus(wifi_status_2909);
                BridgeData.Current.CurrentBridge.Runtime.WifiStatus = status;
            }

            if (node_status_2922 != null)
            {
                node_status_for_app_t status = NodeInterop.ParseNodeStatus(node_status_2922);
                BridgeData.Current.CurrentBridge.Runtime.NodeStatus = status;
            }
        }

        public bool TalkbackRequired()
        {
            // Never required while disconnected; otherwise required for the US_1, IC and ANZ
            // regions and for any bridge that is not a box.
            if (!BridgeData.Current.IsConnected)
            {
                return false;
            }

            RadioFreqRegion region = SelmerelPref.sp_rf_region;

            return region == RadioFreqRegion.US_1 || region == RadioFreqRegion.IC || region == RadioFreqRegion.ANZ || !BridgeData.Current.IsBox();
        }

        public void ValidateTalkback()
        {
            // Reapplies the saved setting so a newly required talkback is forced on.
            SetTalkback(SelmerelPref.talkbackplus);
        }

        public void SetTalkback(bool enabled)
        {
            // A required talkback cannot be turned off. Example: disabling it while connected in
            // US_1 makes enabled true again, which matches the saved value, so nothing happens.
            enabled |= TalkbackRequired();

            if (SelmerelPref.talkbackplus == enabled)
            {
                return;
            }

            SelmerelPref.talkbackplus = enabled;

            // The bridge is told only while online, after the firmware broadcaster is stopped.
            // ReloadData is sent whenever the setting changed, online or not.
            if (SystemInfo.Current.IsOnline)
            {
                FirmwareBroadcaster.Current.Stop();

                var command = new BoxCommand
                {
                    IsNoTargetCommand = true
                };

                command.AddParam(2006, enabled ? "1" : "0");
                SendCommand(command);
            }

            SelmerelMessaging.Current.Send(new Messages.ReloadData());
        }

        bool IsTalkbackEnabled => SelmerelPref.talkbackplus;

        public void SetRegion(RadioFreqRegion region)
        {
            // The region is saved first so SetTalkback sees it. Then the broadcaster is
            // reinitialized, all lights are deleted and the product repository is reinitialized.
            SelmerelPref.sp_rf_region = region;
            SetTalkback(IsTalkbackEnabled);

            FirmwareBroadcaster.Current.Init();
            DataService.Instance.DeleteAllLights();
            ProductRepositoryHelper.Init();
        }

        #endregion
    }
}
