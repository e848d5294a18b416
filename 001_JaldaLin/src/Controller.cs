/*
 * Defines the connection contracts and the state, error and login enums they use. A caller
 * initialises an IController with an IControllerClient, then opens, connects and sends requests
 * through it; responses and disconnect notices come back through the client. IController2 adds
 * Wi-Fi connect, awaited sends and a login flag. The abstract Controller leaves Connect,
 * Disconnect and OnSendRequest to each transport.
 */
namespace JaldaLin
{
    public enum ConnectionStates
    {
        Disconnected,
        Connecting,
        Connected
    }

    /// <summary>
    /// Categories passed to ReportError along with a description; several share names with
    /// IBlePeripheral operations.
    /// </summary>
    public enum ControllerErrorType
    {
        Unknown,
        AddressNotValid,
        PeripheralNotFound,
        Connect,
        RequestMtu,
        DiscoverServices,
        EnableReceive,
        Status,
        BlueMode,
        TryReceive,
        Platform,
        WifiConnect
    }

    public enum ControllerLoginResponse
    {
        Null,
        Unknown,
        PleaseLogin,
        Welcome,
        LoginSuccess,
        LoginIncorrect
    }

    public enum ControllerLoginState
    {
        None,
        AppKey,
        ApiKey,
        Pin,
        Failed,
        Success
    }

    public enum ControllerType
    {
        BT,
        BLE,
        PassOnControl,
        USB
    }

    public interface IController
    {
        void Init(IControllerClient client);
        void Open();
        void Close();
        Task<ConnectResult> Connect(string id, CancellationToken token);
        Task<bool> Disconnect(CancellationToken token);
        void Send(byte[] request);
        void ReportError(ControllerErrorType type, string description);
        IEnumerable<ControllerError> GetErrors();
        void ClearErrors();
    }

    public interface IController2
    {
        Task<ConnectResult> WifiConnect(bool ap, bool user, string id, string name, CancellationToken token);
        Task<string> SendAsync(byte[] request);
        bool LoggedIn { get; set; }
    }

    public interface IControllerClient
    {
        void OnResponse(string response);
        void OnPeripheralDisconnected(bool offline);
    }

    /// <summary>
    /// Base of the bridge transports: keeps the client given to Init and the errors reported
    /// during a connect attempt, and passes Send to the transport's OnSendRequest. Transports hand
    /// responses and disconnects to the client through OnResponse and OnPeripheralDisconnected.
    /// </summary>
    public abstract class Controller : IController
    {
        /// <summary>
        /// Every method that touches the list locks on it, so reports arriving from several threads
        /// do not race.
        /// </summary>
        private readonly List<ControllerError> _errors = new List<ControllerError>();
        /// <summary>
        /// Null until Init, so responses and disconnect notices that arrive earlier are dropped.
        /// </summary>
        private IControllerClient _client;

        /// <summary>
        /// Replaces any earlier client; nothing else resets it.
        /// </summary>
        public void Init(IControllerClient client)
        {
            _client = client;
        }

        /// <summary>
        /// Open and Close do nothing by default; transports override whichever they need.
        /// </summary>
        public virtual void Open()
        {
        }

        public virtual void Close()
        {
        }

        public abstract Task<ConnectResult> Connect(string id, CancellationToken token);

        public abstract Task<bool> Disconnect(CancellationToken token);

        /// <summary>
        /// Hands the request to the transport synchronously, so any exception from OnSendRequest
        /// reaches the caller.
        /// </summary>
        public void Send(byte[] request)
        {
            OnSendRequest(request);
        }

        protected abstract void OnSendRequest(byte[] request);

        public void ReportError(ControllerErrorType type, string description)
        {
            lock (_errors)
            {
                _errors.Add(new ControllerError(type, description));
            }
        }

        public IEnumerable<ControllerError> GetErrors()
        {
            lock (_errors)
            {
                // Returns a snapshot copy, so callers can enumerate it while new errors are
                // reported.
                return _errors.ToList();
            }
        }

        /// <summary>
        /// Errors accumulate until this is called; nothing else empties the list.
        /// </summary>
        public void ClearErrors()
        {
            lock (_errors)
            {
                _errors.Clear();
            }
        }

        /// <summary>
        /// Protected internal, so other code in the assembly can also feed a response to the
        /// client.
        /// </summary>
        protected internal void OnResponse(string response)
        {
            _client?.OnResponse(response);
        }

        protected void OnPeripheralDisconnected(bool offline)
        {
            _client?.OnPeripheralDisconnected(offline);
        }
    }
}
