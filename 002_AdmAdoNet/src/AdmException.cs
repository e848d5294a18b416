/*
 * Exception thrown by the connection, command and cache calls. It carries a message and, when
 * given, an inner exception.
 */
using System.Data.Common;

namespace Adm.Ado.Net
{
    public class AdmException : DbException
    {
        public AdmException(string message) : base(message)
        {
        }

        public AdmException(string message, System.Exception innerException) : base(message, innerException)
        {
        }
    }
}
