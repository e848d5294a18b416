namespace JaldaLin
{
    /// <summary>
    /// The values are implicit, from Disconnected = 0 to Connected = 2.
    /// </summary>
    public enum ConnectionStates
    {
        Disconnected,
        Connecting,
        Connected
    }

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

    /// <summary>
    /// Null and Unknown are separate members, with values 0 and 1.
    /// </summary>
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

    /// <summary>
    /// The values are implicit, from BT = 0 to USB = 3.
    /// </summary>
    public enum ControllerType
    {
        BT,
        BLE,
        PassOnControl,
        USB
    }

    /// <summary>
    /// The client passed to Init receives responses and disconnect notices.
    /// </summary>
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
        /// <summary>
        /// The offline flag tells the client whether the peripheral went offline.
        /// </summary>
        void OnPeripheralDisconnected(bool offline);
    }
}
