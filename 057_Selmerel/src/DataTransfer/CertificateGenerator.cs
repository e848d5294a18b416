/*
 * Creates a self-signed RSA certificate from a CertificateDetails object and writes it as a
 * password-protected PFX file into the cluster's deployment directory. GenerateNewCertificate
 * builds a request with the configured key size, subject and hash, adds key usage, enhanced key
 * usage and subject alternative name extensions, then self-signs it. Its result is then passed to
 * StoreCertificate, which exports and saves it, or to MakeClientCertificate, which describes it as
 * a ClientCertificate record.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Selmerel.Core;

namespace Selmerel.DataTransfer;

public class CertificateGenerator
{
    private readonly CertificateDetails _certificateDetails;

    public CertificateGenerator(IServerComponentHost host, CertificateDetails certificateDetails)
    {
        Host = host;
        _certificateDetails = certificateDetails;
    }

    private IServerComponentHost Host { get; set; }

    public X509Certificate2 GenerateNewCertificate()
    {
        CertificateRequest certificateRequest = MakeCertificateRequest();
        AddExtensionsToRequest(certificateRequest);
        return GenerateSelfSignedCertificate(certificateRequest);
    }

    private CertificateRequest MakeCertificateRequest()
    {
        // The RSA key becomes the certificate's key pair, and signatures use PKCS#1 v1.5 padding
        // with the hash chosen by HashAlgorithm.
        var key = System.Security.Cryptography.RSA.Create(_certificateDetails.KeySize);
        return new CertificateRequest(MakeDistinguishedName(_certificateDetails), key, HashAlgorithm(),
        System.Security.Cryptography.RSASignaturePadding.Pkcs1);
    }

    public void StoreCertificate(X509Certificate2 certificate)
    {
        // FriendlyName is set only off Linux, before export, so it goes into the PFX there. On
        // Linux the certificate keeps whatever friendly name it had, and MakeClientCertificate
        // copies that value.
        if (!JaldaLinContext.IsLinux)
            certificate.FriendlyName = _certificateDetails.FileName;

        // The PFX holds the private key and is protected with the configured password.
        var certificateBytes = certificate.Export(X509ContentType.Pfx, _certificateDetails.Password.Value);
        var certificatePath = GetPath(Host, _certificateDetails.FileName);

        UploadCertificateToServer(
            certificateBytes: certificateBytes,
            name: _certificateDetails.FileName,
            path: certificatePath
        );
    }
    
    public ClientCertificate MakeClientCertificate(X509Certificate2 certificate, string path)
    {
        return new ClientCertificate
        {
            Domain = _certificateDetails.Domain,
            FriendlyName = certificate.FriendlyName,
            CertificateFilePath = path,
            CertificateType = ClientCertificateType.ASymmetric,
            PfxFilePassword = _certificateDetails.Password,
            Issuer = certificate.Issuer,
            Expiry = certificate.NotAfter
        };
    }
    
    private X509Certificate2 GenerateSelfSignedCertificate(CertificateRequest request)
    {
        // The start is one day in the past, so the certificate already counts as valid on a
        // machine whose clock runs up to a day behind. The end counts 365 days per year, so 2
        // years gives 730 days from now with no leap days.
        var notBefore = new DateTimeOffset(DateTime.UtcNow.AddDays(-1));
        var notAfter = new DateTimeOffset(DateTime.UtcNow.AddDays(_certificateDetails.ValidtyInYears * 365));
        return request.CreateSelfSigned(notBefore, notAfter);
    }
    
    private void AddExtensionsToRequest(CertificateRequest request)
    {
        // Allows data encipherment, key encipherment and digital signatures; false marks the
        // extension non-critical.
        request.CertificateExtensions.Add(
            new X509KeyUsageExtension(
            X509KeyUsageFlags.DataEncipherment |
            X509KeyUsageFlags.KeyEncipherment |
            X509KeyUsageFlags.DigitalSignature,
            false
            )
        );

        // Adds a non-critical enhanced key usage extension that lists a single OID.
        request.CertificateExtensions.Add(
            new X509EnhancedKeyUsageExtension(
            new OidCollection
            {
                new System.Security.Cryptography.Oid("1.3.6.1.5.5.7.3.1")
            },
            false
            )
        );

        request.CertificateExtensions.Add(MakeSubjectAlternativeName());
    }
    
    private X500DistinguishedName MakeDistinguishedName(CertificateDetails CertificateDetails)
    {
        string certString = "CN=" + CertificateDetails.CommonName + ", O=" + CertificateDetails.Organization;
        return new X500DistinguishedName(certString);
    }
    
    private X509Extension MakeSubjectAlternativeName()
    {
        var subjectAlternativeNameBuilder = new SubjectAlternativeNameBuilder();
        // The certificate names both localhost and this machine's name, so it matches either host
        // name.
        subjectAlternativeNameBuilder.AddDnsName("localhost");
        subjectAlternativeNameBuilder.AddDnsName(Environment.MachineName);

        return subjectAlternativeNameBuilder.Build();
    }

    /// <summary>
    /// Any algorithm value other than the three listed falls back to SHA-256.
    /// </summary>
    private System.Security.Cryptography.HashAlgorithmName HashAlgorithm() 
        => _certificateDetails.EncryptionAlgorithm switch
        {
            EnumEncryptionAlgorithm.SHA256 => System.Security.Cryptography.HashAlgorithmName.SHA256,
            EnumEncryptionAlgorithm.SHA384 => System.Security.Cryptography.HashAlgorithmName.SHA384,
            EnumEncryptionAlgorithm.SHA512 => System.Security.Cryptography.HashAlgorithmName.SHA512,
            _ => System.Security.Cryptography.HashAlgorithmName.SHA256
        };

    private void UploadCertificateToServer(byte[] certificateBytes, string name, string path)
    {
        // When path is null nothing is written and no error is raised.
        if (path == null)
            return;

        FilePath.WriteAllBytes(path, certificateBytes, null);
    }

    public static string GetPath(IServerComponentHost host, string name)
    {
        // A null deployment directory becomes an empty string in the concatenation, so "api" gives
        // "/api.pfx". With "/srv/deploy" it gives "/srv/deploy/api.pfx".
        string directory = host.ClusterSettings.DeploymentDirectory?.Path;
        return directory + '/' + name + ".pfx";
    }
}
