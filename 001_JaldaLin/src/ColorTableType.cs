namespace JaldaLin;

/// <summary>
/// Values of the chaser colour-table bit (ChaserConfig.GetColorTable/SetColorTable): 0 lets the
/// chaser pick random colours, 1 uses the colours set in the editor.
/// </summary>
public static class ColorTableType
{
    public const int Random = 0;
    public const int Specific = 1;
}
