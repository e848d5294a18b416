/*
 * Database exception raised by the OData provider; the wrapping constructor strips wrapper
 * exceptions through RemoveWrappers for both the message and the stored inner exception.
 */
using System.Data.Common;
using Selmerel.Core;

namespace Selmerel.OData.Ado
{
    [Serializable]
    public class ODataProviderException : DbException
    {
        public ODataProviderException(string message) : base(message)
        {
        }

        public ODataProviderException(string message, Exception innerException) :
            base(innerException.RemoveWrappers(message), innerException.RemoveWrappers())
        {
        }

        public ODataProviderException()
        {
        }
    }
}
