/*
 * Adds nothing to DbProviderException; passing an inner exception lets the base decide IsTransient
 * from its SQL error numbers.
 */
using System.Xml.Serialization;
using Microsoft.Data.SqlClient;

namespace Selmerel.Core
{
    [Serializable]
    public class SqlDbProviderException : DbProviderException
    {
        public SqlDbProviderException(string msg) : base(msg)
        {
        }

        public SqlDbProviderException(string msg, Exception e) : base(msg, e)
        {
           
        }
    }
}
