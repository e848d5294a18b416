/*
 * Contract for saving a client certificate for an as2 value.
 */
using Selmerel.Core;

namespace Selmerel.TransferServiceSkeleton.CertificateHandlers;

public interface ICertificateSaveStrategy
{
    Response<ClientCertificate> SaveCertificate(ClientCertificate certificate, string as2);
}
