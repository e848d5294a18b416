// Stand-in for ZXing.Net.Maui.BarcodeFormat (the library is not served here): the barcode formats, as flags.
namespace ZXing.Net.Maui;

[Flags]
public enum BarcodeFormat
{
    Aztec = 1,
    Codabar = 2,
    Code39 = 4,
    Code93 = 8,
    Code128 = 16,
    DataMatrix = 32,
    Ean8 = 64,
    Ean13 = 128,
    Itf = 256,
    MaxiCode = 512,
    Pdf417 = 1024,
    QrCode = 2048,
    Rss14 = 4096,
    RssExpanded = 8192,
    UpcA = 16384,
    UpcE = 32768,
    UpcEanExtension = 65536,
    Msi = 131072,
    Plessey = 262144,
    Imb = 524288,
    PharmaCode = 1048576,
}
