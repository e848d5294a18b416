/*
 * Value pair of product id and hardware revision, compared field by field so that equal pairs
 * count as the same product.
 */
namespace JaldaLin
{
    /// <summary>  Identifies unique product in the system.
    /// </summary>
    public struct ProductKey
    {
        public int ProdId { get; }
        public int HwRev { get; }

        public ProductKey(int prodId, int hwRev)
        {
            ProdId = prodId;
            HwRev = hwRev;
        }

        public static ProductKey None => new ProductKey(ProductId.NONE, 0);

        public override string ToString() => $"[ProdId:{ProdId}, HwRev:{HwRev}]";

        public override bool Equals(object obj)
        {
            if ( obj is ProductKey )
            {
                var key = (ProductKey)obj;
                return ProdId.Equals(key.ProdId) && HwRev.Equals(key.HwRev);
            }

            return false;
        }

        public override int GetHashCode()
        {
            // XOR of the two ints; swapped pairs such as (7,2) and (2,7) share hash 5 yet stay
            // unequal under Equals.
            return ProdId.GetHashCode() ^ HwRev.GetHashCode();
        }
    }
}
