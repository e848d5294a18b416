// Stand-in for AudioData of Azure.Communication.CallAutomation (no registry here serves it): one packet of a call's
// streamed audio, as the media streaming socket sends it ({"timestamp": ..., "data": base64, "silent": ...}).
namespace Azure.Communication.CallAutomation
{
    public class AudioData
    {
        public AudioData(string data, DateTimeOffset timestamp, bool silent)
        {
            Data = data is null ? null : BinaryData.FromBytes(Convert.FromBase64String(data));
            Timestamp = timestamp;
            IsSilent = silent;
        }

        /// <summary>The audio bytes of the packet.</summary>
        public BinaryData Data { get; }

        public DateTimeOffset Timestamp { get; }

        /// <summary>Whether the packet holds silence.</summary>
        public bool IsSilent { get; }
    }
}
