using System.Runtime.InteropServices;

namespace JaldaLin
{
    /// <summary>
    /// The status a bridge's ESP32 gives over BLE, read with SequentialStructParser: flags (bit 0
    /// is blue mode) followed by the ESP32's uuid, both little-endian 32-bit values, packed.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct Esp32Status
    {
        public uint flags;
        public uint uuid;

        public override string ToString() => $"flags:{flags}, uuid:{uuid}";
    }
}
