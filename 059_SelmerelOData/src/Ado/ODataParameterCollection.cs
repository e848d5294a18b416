/*
 * Provider-specific parameter collection with no behaviour beyond its base.
 */
using Selmerel.Oql.Ado;

namespace Selmerel.OData.Ado
{
    public class ODataParameterCollection : BaseParameterCollection
    {
        public ODataParameterCollection() : base()
        {
        }
    }
}
