/*
 * Immutable record of one scan result: id, name, flags, signal strength and connection method. All
 * five are fixed at construction.
 */
namespace JaldaLin
{
    public class BridgeScan
    {
        public string Id { get; }
        public string Name { get; }
        public BridgeScanFlags Flags { get; }
        public short Rssi { get; }
        public BridgeConnectionMethod ConnectionMethod { get; }

        public BridgeScan(string id, string name, BridgeScanFlags flags, short rssi, BridgeConnectionMethod connectionMethod)
        {
            Id = id;
            Name = name;
            Flags = flags;
            Rssi = rssi;
            ConnectionMethod = connectionMethod;
        }

        /// <summary>
        /// Writes all five values into one line of text.
        /// </summary>
        public override string ToString() => $"Id:{Id}, Name:{Name}, Flags:{Flags}, Rssi:{Rssi}, ConnectionMethod:{ConnectionMethod}";
    }
}
