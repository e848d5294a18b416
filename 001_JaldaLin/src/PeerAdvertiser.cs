/*
 * Peer contracts: an advertiser and a scanner that start and stop, with scans raising Discovered;
 * configs go out as bytes to an address and arrive through ConfigReceived.
 */
using System.Threading.Tasks;

namespace JaldaLin
{
    public interface IPeerAdvertiser
    {
        void Start();
        void Stop();
    }

    public interface IPeerScanner
    {
        void Start();
        void Stop();
        event Action<Peer> Discovered;
    }

    public interface IPeerConfigSender
    {
        Task Send(string address, byte[] bytes);
    }

    public interface IPeerConfigReceiver
    {
        event Action<byte[]> ConfigReceived;
        event Action<bool> StateChanged;
        void Start();
        void Stop();
    }
}
