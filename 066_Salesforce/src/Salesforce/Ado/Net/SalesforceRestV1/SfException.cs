/*
 * Connector error type, optionally wrapping a cause, that callers can catch as a DbException.
 */
using System;
using System.Data.Common;

namespace Salesforce.Ado.Net.SalesforceRestV1
{
    public class SfException: DbException
    {
        public SfException(string message)
        : base(message)
        {
        }

        public SfException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
