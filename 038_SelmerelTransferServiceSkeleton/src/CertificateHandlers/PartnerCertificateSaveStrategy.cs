/*
 * Saves a partner certificate with an optional AS2 profile parsed from XML, then wraps the result
 * using the base class's response builder.
 */
using Selmerel.Core;

namespace Selmerel.TransferServiceSkeleton.CertificateHandlers;

public class PartnerCertificateSaveStrategy(IServerComponentConfigUiSupport admin) : BaseCertificateSaveStrategy(admin)
{
    public override Response<ClientCertificate> SaveCertificate(ClientCertificate certificate, string as2)
    {
        // Null, empty or whitespace XML gives a null profile and is not parsed.
        var as2Profile = string.IsNullOrWhiteSpace(as2) ? null : (AS2)XmlConverter.XmlToClassObject(as2, typeof(AS2));
        var result = Admin.SavePartnerCertificate(certificate, as2Profile);
        return BuildCertificateResponse(certificate, result);
    }
}
