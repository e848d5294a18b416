/*
 * Exception type for version-control failures.
 */
namespace Selmerel.Core.Versioning
{
    public class VcException : CPException
    {
        public VcException(string message) : base(message)
        {
        }

        public VcException(string message, Exception baseException) : base(message, baseException)
        {
        }

        /// <summary>
        /// Reuses the inner exception's message; a null argument throws before the base constructor
        /// runs.
        /// </summary>
        public VcException(Exception innerException)
            : base(innerException.Message, innerException)
        {
        }
    }
}
