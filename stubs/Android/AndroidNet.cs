// Stand-in for Mono.Android's Android.Net and Android.Net.Wifi, written from the calls of JaldaLin's Android-only
// files. There is no phone on this host: no ConnectivityManager instance exists (Context.GetSystemService returns null),
// and the WifiManager it answers is that of a phone that is not on Wi-Fi (its connection has no address); Uri is plain.
using System;
using System.Collections.Generic;

namespace Android.Net
{
    public sealed class Uri : Java.Lang.Object
    {
        private readonly string _value;

        private Uri(string value)
        {
            _value = value;
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public static Uri FromFile(Java.IO.File file) => new Uri(new System.Uri(file.AbsolutePath).AbsoluteUri);

        public static string Encode(string s) => System.Uri.EscapeDataString(s);

        public override string ToString() => _value;
    }

    public enum TransportType
    {
        Cellular = 0,
        Wifi = 1,
    }

    public enum NetCapability
    {
        Internet = 12,
    }

    public sealed class Network : Java.Lang.Object
    {
        private Network()
        {
        }
    }

    public sealed class NetworkCapabilities : Java.Lang.Object
    {
        private readonly HashSet<TransportType> _transports = new HashSet<TransportType>();

        private NetworkCapabilities()
        {
        }

        public bool HasTransport(TransportType transportType) => _transports.Contains(transportType);
    }

    public abstract class NetworkSpecifier : Java.Lang.Object
    {
    }

    public sealed class NetworkRequest : Java.Lang.Object
    {
        private NetworkRequest()
        {
        }

        public HashSet<TransportType> Transports { get; } = new HashSet<TransportType>();
        public HashSet<NetCapability> Capabilities { get; } = new HashSet<NetCapability> { NetCapability.Internet };
        public NetworkSpecifier Specifier { get; private set; }

        public class Builder : Java.Lang.Object
        {
            private readonly NetworkRequest _request = new NetworkRequest();

            public Builder AddTransportType(TransportType transportType)
            {
                _request.Transports.Add(transportType);
                return this;
            }

            public Builder RemoveCapability(NetCapability capability)
            {
                _request.Capabilities.Remove(capability);
                return this;
            }

            public Builder SetNetworkSpecifier(NetworkSpecifier networkSpecifier)
            {
                _request.Specifier = networkSpecifier;
                return this;
            }

            public NetworkRequest Build() => _request;
        }
    }

    public sealed class ConnectivityManager : Java.Lang.Object
    {
        private ConnectivityManager()
        {
        }

        public Network ActiveNetwork => null;

        public NetworkCapabilities GetNetworkCapabilities(Network network) => null;

        public bool BindProcessToNetwork(Network network) => false;

        public void RequestNetwork(NetworkRequest request, NetworkCallback networkCallback) => networkCallback.OnUnavailable();

        public void UnregisterNetworkCallback(NetworkCallback networkCallback)
        {
        }

        public class NetworkCallback : Java.Lang.Object
        {
            public virtual void OnAvailable(Network network)
            {
            }

            public virtual void OnUnavailable()
            {
            }
        }
    }
}

namespace Android.Net.Wifi
{
    /// <summary>The Wi-Fi connection: none, so its address is 0.</summary>
    public sealed class WifiInfo : Java.Lang.Object
    {
        internal WifiInfo()
        {
        }

        public string SSID { get; private set; }
        public int IpAddress { get; private set; }
    }

    public sealed class ScanResult : Java.Lang.Object
    {
        private ScanResult()
        {
        }

        public string Ssid { get; private set; }
    }

    public class WifiConfiguration : Java.Lang.Object
    {
        public string Ssid { get; set; }
        public string PreSharedKey { get; set; }
        public Java.Util.BitSet AllowedKeyManagement { get; set; }
        public int NetworkId { get; set; } = -1;
    }

    public sealed class WifiNetworkSpecifier : Android.Net.NetworkSpecifier
    {
        private WifiNetworkSpecifier()
        {
        }

        public string Ssid { get; private set; }
        public string Wpa2Passphrase { get; private set; }

        public class Builder : Java.Lang.Object
        {
            private readonly WifiNetworkSpecifier _specifier = new WifiNetworkSpecifier();

            public Builder SetSsid(string ssid)
            {
                _specifier.Ssid = ssid;
                return this;
            }

            public Builder SetWpa2Passphrase(string passphrase)
            {
                _specifier.Wpa2Passphrase = passphrase;
                return this;
            }

            public WifiNetworkSpecifier Build() => _specifier;
        }
    }

    /// <summary>The Wi-Fi service (Context.GetSystemService): a phone that is not on Wi-Fi; the members report a
    /// radio that is off, and its multicast lock guards nothing (no multicast reaches this phone).</summary>
    public sealed class WifiManager : Java.Lang.Object
    {
        public const string ScanResultsAvailableAction = "android.net.wifi.SCAN_RESULTS";

        internal WifiManager()
        {
        }

        public WifiInfo ConnectionInfo => new WifiInfo();

        public IList<ScanResult> ScanResults => new List<ScanResult>();

        public IList<WifiConfiguration> ConfiguredNetworks => new List<WifiConfiguration>();

        public bool StartScan() => false;

        public bool Disconnect() => false;

        public bool Reconnect() => false;

        public bool SaveConfiguration() => false;

        public int AddNetwork(WifiConfiguration config) => -1;

        public bool RemoveNetwork(int netId) => false;

        public bool EnableNetwork(int netId, bool attemptConnect) => false;

        public MulticastLock CreateMulticastLock(string tag) => new MulticastLock();

        public class MulticastLock : Java.Lang.Object
        {
            public bool IsHeld { get; private set; }

            public void Acquire() => IsHeld = true;

            public void Release() => IsHeld = false;
        }
    }
}
