using System;

namespace Selmerel.Licensing
{
    /// <summary>
    /// Thrown when a licence file, activation, deactivation or update fails.
    /// </summary>
    public class LicenseException : Exception
    {
        public LicenseException(string message)
            : base(message)
        {
        }

        public LicenseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
