using System;

namespace Selmerel.Licensing
{
    /// <summary>
    /// Thrown when a licence key is refused or no package is licensed.
    /// </summary>
    public class LicensingException : Exception
    {
        public LicensingException(string message)
            : base(message)
        {
        }
    }
}
