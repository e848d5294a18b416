// Stand-in for ZXing.Net.Maui.BarcodeReaderOptions (the library is not served here): what the reader looks for.
namespace ZXing.Net.Maui;

public record BarcodeReaderOptions
{
    public bool AutoRotate { get; init; }

    public bool TryHarder { get; init; }

    public bool TryInverted { get; init; }

    public BarcodeFormat Formats { get; init; }

    public bool Multiple { get; init; }
}
