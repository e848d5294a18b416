using System.Data.Common;

namespace DynamicsCrm.Ado.Net
{
    /// <summary>
    /// The provider's exception type, so callers can catch DbException.
    /// </summary>
    public class DynException : DbException
    {
        public DynException(string message) : base(message)
        {
        }

        public DynException(string message, System.Exception innerException) : base(message, innerException)
        {
        }
    }
}
