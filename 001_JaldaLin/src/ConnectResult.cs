namespace JaldaLin
{
    /// <summary>
    /// Outcome of a transport connect: Success, the address the bridge was reached at when it
    /// differs from the one dialled (Wi-Fi), and the bridge's ESP32 id where the transport reads
    /// it (BLE).
    /// </summary>
    public class ConnectResult
    {
        public bool Success { get; set; }
        public string Address { get; set; }
        public uint Esp32Uuid { get; set; }
    }
}
