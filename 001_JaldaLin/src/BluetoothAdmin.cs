using System.Collections.Generic;


#if WINDOWS
using Windows.Devices.Bluetooth;
using Windows.Devices.Enumeration;
using static System.Net.Mime.MediaTypeNames;
using Windows.Devices.Bluetooth.Advertisement;
#endif

#if ANDROID
using Android.Bluetooth;
using static Android.Bluetooth.BluetoothAdapter;
using Android.OS;
using Android.Content;
#endif

#if IOS
using CoreBluetooth;
#endif

using System.Threading.Tasks;

namespace JaldaLin
{
    public class BluetoothAdmin : IBluetoothAdmin
    {
        private const string TAG = "Connection/BluetoothAdmin";

        private IBluetoothAdminClient _client;

        protected BluetoothAdminContext _context;

        protected BluetoothAdmin()
        {
            Logger.Info(TAG);
        }

        public void Init(IBluetoothAdminClient client, BluetoothAdminContext context)
        {
            Logger.Info(TAG);

            _client = client;
            _context = context;

            OnInit();
        }

        protected virtual void OnInit()
        {
        }

        public virtual bool IsBluetoothEnabled()
        {
            return false;
        }

        public virtual void EnableBluetooth()
        {
            Logger.Info(TAG);
        }

        public virtual bool IsUnpairSupported()
        {
            Logger.Info(TAG);

            return true;
        }

        public virtual void Unpair(string id)
        {
            Logger.Info(TAG, "id:" + id);
        }

        public virtual Task<bool> Unpair2(string id)
        {
            Logger.Info(TAG, "id:" + id);

            return Task.FromResult(true);
        }

        public virtual bool IsPaired(string id)
        {
            Logger.Info(TAG, "id:" + id);

            return false;
        }

        public virtual IEnumerable<BridgeScan> GetPairedBridges()
        {
            return null;
        }

        public virtual void DevAction(int action)
        {
            Logger.Info(TAG, $"action:{action}");
        }

        protected void OnAdapterStateChanged(bool on)
        {
            Logger.Info(TAG, $"on:{on}");

            _client.OnControllerAdapterStateChanged(on);
        }
    }
}
