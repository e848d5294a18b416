// Stand-in for ZXing.Net.Maui.BarcodeResult and BarcodeDetectionEventArgs (the library is not served here).
namespace ZXing.Net.Maui;

public record BarcodeResult
{
    public string Value { get; init; }

    public BarcodeFormat Format { get; init; }
}

public class BarcodeDetectionEventArgs : EventArgs
{
    public BarcodeDetectionEventArgs(BarcodeResult[] results) => Results = results;

    public BarcodeResult[] Results { get; }
}
