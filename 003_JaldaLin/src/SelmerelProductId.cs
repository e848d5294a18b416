namespace JaldaLin
{
    /// <summary>
    /// Product identifiers as ILightExtensions names them. NYX and LEO are the products of
    /// ProductId; the other models have no identifier in this product line, so they stand at
    /// negative values that no device reports.
    /// </summary>
    [ProductDefinition]
    public enum SelmerelProductId
    {
        NYX = ProductId.NYX_46,
        LEO = ProductId.LEO_FRESNEL_43,

        DISCOLUX = -1,
        ZIP = -2,
        WASH = -3,
        BANG = -4,
        OBSCURA = -5,
        OBSCURA_4 = -6,
        LEO_WITH_EFFECTS = -7,
        LEO_COMPACT = -8,
        NORD = -9,
        BARO_WAND = -10,
    }
}
