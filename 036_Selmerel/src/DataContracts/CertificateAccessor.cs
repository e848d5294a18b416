/*
 * Builds an X509 certificate from a client certificate: MakeCertificate fetches the client
 * certificate, returns null when there is none, and otherwise reads it through the reader that
 * ClientCertificateReaderFactory picks for it.
 */
using System.Security.Cryptography.X509Certificates;
using Selmerel.Core;

namespace Selmerel.DataContracts;

public class CertificateAccessor
{
    private string uri;

    public CertificateAccessor(string uri)
    {
        this.uri = uri;
    }
    
    public X509Certificate2? MakeCertificate()
    {
        var cert = GetClientCertificate();
        
        if (cert == null)
            return null;

        var reader = ClientCertificateReaderFactory.CreateReader(cert);
        return reader.ReadCertificate();
    }

    private ClientCertificate? GetClientCertificate()
    {
        return null;
    }
}
