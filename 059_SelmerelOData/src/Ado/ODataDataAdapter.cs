/*
 * Declares an OData data adapter that adds nothing to DbDataAdapter.
 */
using System.Data.Common;

namespace Selmerel.OData.Ado
{
    public class ODataDataAdapter : DbDataAdapter
    {
    }
}
