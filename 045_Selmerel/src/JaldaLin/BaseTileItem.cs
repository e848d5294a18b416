/*
 * Declares an empty public class with no members, so it carries no data or behavior of its own.
 */
using System.Data.Common;

namespace JaldaLin {
    public class BaseTileItem {

    }
}
