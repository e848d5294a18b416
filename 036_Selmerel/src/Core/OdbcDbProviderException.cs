/*
 * DbProviderException subtype with no members of its own; IsTransient is computed only when an
 * inner exception is passed.
 */
using System.Xml.Serialization;
using Microsoft.Data.SqlClient;

namespace Selmerel.Core
{
    [Serializable]
    public class OdbcDbProviderException : DbProviderException
    {
        public OdbcDbProviderException(string msg) : base(msg)
        {
        }

        public OdbcDbProviderException(string msg, Exception e) : base(msg, e)
        {
        }
    }
}
