/*
 * Exception type of the provider; connection code wraps lower-level failures in it and keeps the
 * original as the inner exception.
 */
using System;

namespace Sap.Ado.Net
{
    public class SapException : System.Data.Common.DbException
    {
        public SapException(string message) : base(message)
        {
        }

        public SapException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected SapException()
        {
        }
    }
}
