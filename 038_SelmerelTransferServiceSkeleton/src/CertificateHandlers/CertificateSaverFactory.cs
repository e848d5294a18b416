/*
 * Chooses a certificate save strategy from a type name and passes the admin interface to the new
 * strategy.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.TransferServiceSkeleton.CertificateHandlers;

public abstract class CertificateSaverFactory
{
    public static ICertificateSaveStrategy GetCertificateSaveStrategy(IServerComponentConfigUiSupport admin,
        string certificateType)
    {
        ICertificateSaveStrategy certificateSaveStrategy;
        
        switch (certificateType)
        {
            // Matches the literal "ClientCertificate", because nameof yields the class name.
            case nameof(ClientCertificate):
                certificateSaveStrategy = new ClientCertificateSaveStrategy(admin);
                break;

            case "PartnerCertificate":
                certificateSaveStrategy = new PartnerCertificateSaveStrategy(admin);
                break;
            
            // Any other value, including null, throws an ArgumentException with a localized
            // message.
            default:
                throw new ArgumentException(Localizable.Controls.InvalidCertificateType);
        }

        return certificateSaveStrategy;
    }
}
