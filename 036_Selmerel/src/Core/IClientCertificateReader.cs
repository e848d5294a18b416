using System.Security.Cryptography.X509Certificates;

namespace Selmerel.Core;

/// <summary>
/// Supplies the X509 certificate the client presents.
/// </summary>
public interface IClientCertificateReader
{
    /// <summary>
    /// Reads the client certificate from the specified location.
    /// </summary>
    /// <returns></returns>
    X509Certificate2 ReadCertificate();
}
