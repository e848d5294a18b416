/*
 * Immutable value holding the product id, serial and product name parsed from a bridge name.
 */
namespace JaldaLin
{
    public readonly struct BridgeNameParsed
    {
        public readonly byte ProdId;
        public readonly uint Serial;
        public readonly string ProductName;


        public BridgeNameParsed(byte prodId, uint serial, string productName)
        {
            ProdId = prodId;
            Serial = serial;
            ProductName = productName;
        }

        public bool Equals(BridgeNameParsed other)
        {
            // Compares all three fields, with an ordinal string compare on the name.
            return ProdId == other.ProdId && Serial == other.Serial && ProductName == other.ProductName;
        }

        /// <summary>
        /// For example, (10, 1234, "SelmerelBox") gives "SelmerelBox 1234". Empty gives " 0",
        /// because a null name interpolates as nothing.
        /// </summary>
        public string ToDisplayTitle() => $"{ProductName} {Serial}";

        /// <summary>
        /// Id 0, serial 0 and a null name. BridgeName.ParseBoxName returns this when parsing fails.
        /// </summary>
        public static BridgeNameParsed Empty = new BridgeNameParsed(0, 0, null);
    }
}
