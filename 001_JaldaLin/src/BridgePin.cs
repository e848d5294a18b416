namespace JaldaLin;

/// <summary>
/// The 6-digit pairing PINs shown as hints for a bridge. The rule that derives a real bridge's
/// PIN from its name is not in the app; the PIN the app's simulated bridge accepts (000000) is
/// given for every name.
/// </summary>
public static class BridgePin
{
    private const string DefaultPin = "000000";

    public static string GenerateBluetooth(string name)
    {
        return DefaultPin;
    }

    public static string GenerateWifi(string name)
    {
        return DefaultPin;
    }
}
