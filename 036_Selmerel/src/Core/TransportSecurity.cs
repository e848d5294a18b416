using System;

namespace Selmerel.Core;

/// <summary>
/// Represents transport level security settings.
/// </summary>
[Serializable()]
public class TransportSecurity
{
    /// <summary>
    /// Gets or sets the type of the transport level security.
    /// </summary>
    public TransportSecurityType SecurityType { get; set; }

    /// <summary>
    /// Gets or sets the X.509 certificate file path used for client authentication.
    /// </summary>
    public FilePath CertificateFilePath { get; set; } = new FilePath();

    /// <summary>
    /// Gets or sets the X.509 certificate password.
    /// </summary>
    public EncryptedString CertificatePassword { get; set; } = new EncryptedString();

    /// <summary>
    /// Gets or sets the requests integrity protection method.
    /// </summary>
    public S3IntegrityProtectionType IntegrityProtectionType { get; set; }

    /// <summary>
    /// Gets or sets the private key.
    /// </summary>
    public EncryptedString PrivateKey { get; set; } = new EncryptedString();
}
