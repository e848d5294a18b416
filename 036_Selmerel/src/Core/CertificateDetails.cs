namespace Selmerel.Core;

/// <summary>
/// What a new self-signed client certificate is made from: subject (common name, organization),
/// domain, key algorithm and size, validity, and the file name and password of the PFX it is
/// written to.
/// </summary>
public class CertificateDetails
{
    public string CommonName { get; set; }

    public string Organization { get; set; }

    public string Domain { get; set; }

    public EnumEncryptionAlgorithm EncryptionAlgorithm { get; set; }

    public int KeySize { get; set; }

    public int ValidtyInYears { get; set; }

    public string FileName { get; set; }

    public EncryptedString Password { get; set; } = new EncryptedString();
}
