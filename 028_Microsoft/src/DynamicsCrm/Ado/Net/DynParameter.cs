using Selmerel.Core;
using System.Data;

namespace DynamicsCrm.Ado.Net
{
    /// <summary>
    /// Exists for ADO.NET completeness; commands carry their values in the statement text.
    /// </summary>
    public class DynParameter : BaseParameter
    {
        public DynParameter()
        {
        }

        public DynParameter(string name, SqlDbType type) : base(name, type)
        {
        }

        public DynParameter(string name, SqlDbType type, int size) : base(name, type, size)
        {
        }

        public DynParameter(string name, SqlDbType type, object value) : base(name, type, value)
        {
        }
    }
}
