/*
 * Adapts an IBleServer resolved from the container into a peripheral-side transport. The
 * constructor initializes the server with the IDs from BleContext.CreateForPassOnControl and wires
 * its events. Raw chunks flow from the server into a BleReceiveBuffer, and each buffer update is
 * re-raised as Received carrying the whole accumulated payload. Connection changes pass straight
 * through as OnIsConnectedChanged. ClearBuffer is what starts a new payload, because the buffer
 * otherwise keeps every chunk.
 */
namespace JaldaLin
{
    public class BleServerTransport
    {
        private const string TAG = "Connection/BleServerTransport";

        private readonly IBleServer _server;
        private readonly BleReceiveBuffer _buffer;
        private readonly string _name;

        public event System.Action<byte[]> Received;
        public event System.Action<bool> OnIsConnectedChanged;

        public BleServerTransport(string name)
        {
            try
            {

                Logger.Info(TAG, "name:" + name, ".ctor");
                var androidContext = BleContext.CreateForPassOnControl();
                _server = SelmerelContainer.Current.Resolve<IBleServer>();
                _server.Init(androidContext.ReceiveCharacteristicId, androidContext.ServiceId, androidContext.DescriptorId);
                _name = name;
                _server.StateChanged += ServerStateChangedHandler;
                _server.DataReceived += ServerDataReceivedHandler;
                _buffer = new BleReceiveBuffer();
                _buffer.DataReceivedAction += BufferReceivedHandler;
            }
            catch (System.Exception ex)
            {
              Logger.Error(TAG,ex.Message,".ctor");
            }
           
        }
        private void ServerStateChangedHandler(bool isConnected)
        {
            Logger.Info(TAG, $"IsConnected:{isConnected}", "ServerStateChangedHandler");
            OnIsConnectedChanged?.Invoke(isConnected);
        }

        private void BufferReceivedHandler(byte[] bytes)
        {
            Logger.Info(TAG, $"bytes received:{bytes.Length}", "BufferReceivedHandler");
            Received?.Invoke(bytes);
        }

        private void ServerDataReceivedHandler(byte[] data)
        {
            _buffer.OnDataReceived(data);
        }

        public void StartAdvertising()
        {
            Logger.Info(TAG, "", "StartAdvertising");
            // Advertises under the name passed to the constructor.
            _server.StartAdvertising(_name);
        }

        public void StopAdvertising()
        {
            Logger.Info(TAG, "", "StopAdvertising");
            _server.StopAdvertising();
        }

        /// <summary>
        /// Drops accumulated chunks, so the next Received carries only data arriving after this
        /// call.
        /// </summary>
        public void ClearBuffer()
        {
            _buffer.Clear();
        }
    }
}
