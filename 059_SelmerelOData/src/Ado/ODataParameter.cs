/*
 * Provider-specific parameter; each constructor passes its name, SQL type, size or value straight
 * to the base parameter without adding logic.
 */
using System.Data;
using Selmerel.Core;

namespace Selmerel.OData.Ado
{
    public class ODataParameter : BaseParameter
    {
        public ODataParameter()
        {
        }

        public ODataParameter(string name, SqlDbType type) : base(name, type)
        {
        }

        public ODataParameter(string name, SqlDbType type, int size) : base(name, type, size)
        {
        }

        public ODataParameter(string name, SqlDbType type, object value) : base(name, type, value)
        {
        }
    }
}
