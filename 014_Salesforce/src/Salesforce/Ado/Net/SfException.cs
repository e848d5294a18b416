/*
 * Carries provider errors as a DbException, so callers can catch them through the standard ADO.NET
 * base type.
 */
using System;
using System.Data.Common;

namespace Salesforce.Ado.Net
{
    public class SfException : DbException
    {
        public SfException(string message): base(message)
        {
        }

        public SfException(string message, Exception innerException): base(message, innerException)
        {
        }
    }
}
