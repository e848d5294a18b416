/*
 * Parameter type made by the command and the factory. Each constructor passes its name, SQL type,
 * size or value straight to BaseParameter.
 */
using Selmerel.Core;
using System.Data;

namespace Adm.Ado.Net
{
    public class AdmParameter : BaseParameter
    {
        public AdmParameter()
        {
        }

        public AdmParameter(string name, SqlDbType type) : base(name, type)
        {
        }

        public AdmParameter(string name, SqlDbType type, int size) : base(name, type, size)
        {
        }

        public AdmParameter(string name, SqlDbType type, object value) : base(name, type, value)
        {
        }
    }
}
