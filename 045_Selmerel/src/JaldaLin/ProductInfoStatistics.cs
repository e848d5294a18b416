/*
 * A named dictionary type with integer keys and integer values.
 */
using System.Collections.Generic;

namespace JaldaLin {
    public class ProductInfoStatistics : Dictionary<int, int> {
    }
}
