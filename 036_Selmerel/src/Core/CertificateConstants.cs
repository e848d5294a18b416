/*
 * Holds fixed strings for client certificate and partner fields, two command names and a
 * new-partner entry, plus the client certificate endpoint address formed from the server URL.
 */
namespace Selmerel.Core;

public class CertificateConstants
{
    /// <summary>
    /// Unlike the constants below, this is a readonly instance field, so it is read through a
    /// CertificateConstants instance and its text is built when that instance is created.
    /// </summary>
    public readonly string ClientCertificateUri = $"{CoreConstants.DepServerUrl}api/ClientCertificate";
    public const string FriendlyName = "Friendly Name";
    public const string Domain = "Domain";
    public const string CertificateFilePath = "Certificate FilePath";
    public const string KeyFilePath = "Key filepath";
    public const string Issuer = "Issuer";
    public const string Expiry = "Expiry";
    public const string ClientCertificate = "ClientCertificate";
    public const string AS2ID = "AS2ID";
    public const string AS2_ID = "AS2 ID";
    public const string CertificateIdentifierName = "Partner Name";
    public const string CertificateIdentifierURL = "Partner URL";
    public const string ClientCertificateResource = "ClientCertificate";
    public const string CommandServerExplorerCertificateStore = "ServerExplorerCommandCertificateStore";
    public const string CommandServerExplorerApiLog = "ServerExplorerCommandApiLog";
    public const string NewPartner = "<New Partner>";
}
