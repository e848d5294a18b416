// Stand-in for the media streaming options and values of Azure.Communication.CallAutomation (no registry here
// serves it): where and how a call's audio is streamed. The values are the SDK's extensible enums: a string each.
namespace Azure.Communication.CallAutomation
{
    public class MediaStreamingOptions
    {
        public MediaStreamingOptions(Uri transportUri, MediaStreamingContent contentType,
            MediaStreamingAudioChannel audioChannelType)
        {
            TransportUri = transportUri;
            MediaStreamingContent = contentType;
            MediaStreamingAudioChannel = audioChannelType;
        }

        public Uri TransportUri { get; }

        public MediaStreamingContent MediaStreamingContent { get; }

        public MediaStreamingAudioChannel MediaStreamingAudioChannel { get; }

        public bool? StartMediaStreaming { get; set; }

        public bool? EnableBidirectional { get; set; }

        public AudioFormat? AudioFormat { get; set; }
    }

    public readonly struct MediaStreamingContent : IEquatable<MediaStreamingContent>
    {
        private readonly string _value;

        public MediaStreamingContent(string value)
        {
            _value = value ?? throw new ArgumentNullException(nameof(value));
        }

        public static MediaStreamingContent Audio { get; } = new MediaStreamingContent("audio");

        public static bool operator ==(MediaStreamingContent left, MediaStreamingContent right) => left.Equals(right);

        public static bool operator !=(MediaStreamingContent left, MediaStreamingContent right) => !left.Equals(right);

        public static implicit operator MediaStreamingContent(string value) => new MediaStreamingContent(value);

        public bool Equals(MediaStreamingContent other) => string.Equals(_value, other._value, StringComparison.InvariantCultureIgnoreCase);

        public override bool Equals(object obj) => obj is MediaStreamingContent other && Equals(other);

        public override int GetHashCode() => _value != null ? StringComparer.InvariantCultureIgnoreCase.GetHashCode(_value) : 0;

        public override string ToString() => _value;
    }

    public readonly struct MediaStreamingAudioChannel : IEquatable<MediaStreamingAudioChannel>
    {
        private readonly string _value;

        public MediaStreamingAudioChannel(string value)
        {
            _value = value ?? throw new ArgumentNullException(nameof(value));
        }

        public static MediaStreamingAudioChannel Mixed { get; } = new MediaStreamingAudioChannel("mixed");

        public static bool operator ==(MediaStreamingAudioChannel left, MediaStreamingAudioChannel right) => left.Equals(right);

        public static bool operator !=(MediaStreamingAudioChannel left, MediaStreamingAudioChannel right) => !left.Equals(right);

        public static implicit operator MediaStreamingAudioChannel(string value) => new MediaStreamingAudioChannel(value);

        public bool Equals(MediaStreamingAudioChannel other) => string.Equals(_value, other._value, StringComparison.InvariantCultureIgnoreCase);

        public override bool Equals(object obj) => obj is MediaStreamingAudioChannel other && Equals(other);

        public override int GetHashCode() => _value != null ? StringComparer.InvariantCultureIgnoreCase.GetHashCode(_value) : 0;

        public override string ToString() => _value;
    }

    public readonly struct AudioFormat : IEquatable<AudioFormat>
    {
        private readonly string _value;

        public AudioFormat(string value)
        {
            _value = value ?? throw new ArgumentNullException(nameof(value));
        }

        /// <summary>PCM, 24 kHz, one channel.</summary>
        public static AudioFormat Pcm24KMono { get; } = new AudioFormat("pcm24KMono");

        public static bool operator ==(AudioFormat left, AudioFormat right) => left.Equals(right);

        public static bool operator !=(AudioFormat left, AudioFormat right) => !left.Equals(right);

        public static implicit operator AudioFormat(string value) => new AudioFormat(value);

        public bool Equals(AudioFormat other) => string.Equals(_value, other._value, StringComparison.InvariantCultureIgnoreCase);

        public override bool Equals(object obj) => obj is AudioFormat other && Equals(other);

        public override int GetHashCode() => _value != null ? StringComparer.InvariantCultureIgnoreCase.GetHashCode(_value) : 0;

        public override string ToString() => _value;
    }
}
