/*
 * Base for certificate save strategies, holding the admin interface for subclasses and turning an
 * untyped save Response into a typed one.
 */
using Selmerel.Core;

namespace Selmerel.TransferServiceSkeleton.CertificateHandlers;

public abstract class BaseCertificateSaveStrategy : ICertificateSaveStrategy
{
    protected readonly IServerComponentConfigUiSupport Admin;
    
    protected BaseCertificateSaveStrategy(IServerComponentConfigUiSupport admin)
    {
        Admin = admin;
    }

    public abstract Response<ClientCertificate> SaveCertificate(ClientCertificate certificate, string as2);
    
    /// <summary>
    /// Copies the error info, response type and HTTP code; Result holds the certificate only when
    /// ErrorInfo is null.
    /// </summary>
    protected Response<ClientCertificate> BuildCertificateResponse(ClientCertificate certificate, Response savedCerResponse)
    {
        var response = new Response<ClientCertificate>
        {
            ErrorInfo = savedCerResponse.ErrorInfo,
            ResponseType = savedCerResponse.ResponseType,
            HttpCode = savedCerResponse.HttpCode
        };

        if (response.ErrorInfo == null)
            response.Result = certificate;

        return response;
    }
}
