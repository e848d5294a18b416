using Selmerel.Core;
using System.Security.Cryptography.X509Certificates;

namespace Selmerel.DataTransfer.REST;

/// <summary>
/// Client certificate extension methods.
/// </summary>
public static class ClientCertificateExtensionMethods
{
    /// <summary>
    /// Gets client certificate for supplied URI. No certificate is currently provided.
    /// </summary>
    /// <param name="uri">The URI.</param>
    /// <returns>Always null.</returns>
    public static ClientCertificate GetClientCertificate(this string uri)
    {
        // Callers must handle null, because no certificate is ever returned.
        return null;
    }

    /// <summary>
    /// Not called by the public method.
    /// </summary>
    private static ClientCertificate GetCertificate(string uri)
    {
        return JaldaLinContext.Client.Servers.Current.GetClientCertificate(uri);
    }
}
