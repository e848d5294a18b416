/*
 * The provider's DbException type; the connection and reader wrap failures in it and keep the
 * original as the inner exception.
 */
using System;
using System.Data.Common;

namespace Salesforce.Ado.Net.Legacy
{
    public class SfException :DbException
    {
        public SfException(string message) : base(message){}
        public SfException(string message, Exception innerException): base(message, innerException){}
    }
}
