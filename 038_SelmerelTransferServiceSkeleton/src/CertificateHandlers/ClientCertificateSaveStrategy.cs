/*
 * Saves a client certificate through the inherited admin interface and wraps the result using the
 * base class's response builder.
 */
using Selmerel.Core;

namespace Selmerel.TransferServiceSkeleton.CertificateHandlers;

public class ClientCertificateSaveStrategy(IServerComponentConfigUiSupport admin) : BaseCertificateSaveStrategy(admin)
{
    public override Response<ClientCertificate> SaveCertificate(ClientCertificate certificate, string as2)
    {
        var result = Admin.SaveClientCertificate(certificate);
        return BuildCertificateResponse(certificate, result);
    }
}
