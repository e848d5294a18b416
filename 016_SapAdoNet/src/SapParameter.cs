using Selmerel.Core;
using System.Data;

namespace Sap.Ado.Net
{
    /// <summary>
    /// A parameter of the function a SapCommand calls, matched to the function's parameter by name.
    /// A DataTable value fills a table parameter.
    /// </summary>
    public class SapParameter : BaseParameter
    {
        public SapParameter()
        {
        }

        public SapParameter(string name, SqlDbType type) : base(name, type)
        {
        }

        public SapParameter(string name, SqlDbType type, object value) : base(name, type, value)
        {
        }
    }
}
