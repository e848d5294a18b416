/*
 * Serializable connection record; the implicit conversion lets a connection be used wherever a
 * Guid is expected, yielding its inherited Id.
 */
using System;
using System.Data;

namespace Selmerel.Core
{
    [Serializable]
    public class AdmServerConnection : AdmServerObject
    {
        public string ConnectionString { get; set; }

        public ConnectionState State { get; set; }

        public static implicit operator Guid(AdmServerConnection connection)
        {
            return connection.Id;
        }
    }
}
