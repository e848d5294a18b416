/*
 * Stores ASP.NET Core Data Protection key XML in the current tenant's cluster settings, so keys
 * are kept per tenant. The host is looked up from TenantContext on every access. With no host,
 * reads return an empty collection and stores do nothing.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Server;
using Microsoft.AspNetCore.DataProtection.Repositories;

namespace Selmerel.ApiFramework.Services;

public class TransferServerKeyRepository : IXmlRepository
{
    private TransferServer Server =>
        (TransferServer)JaldaLinContext.GetInstance(TenantContext.TenantName);
    
    public IReadOnlyCollection<XElement> GetAllElements()
    {
        return new ReadOnlyCollection<XElement>(Server?.ClusterSettings.ServerKeys ?? []);
    }

    public void StoreElement(XElement element, string friendlyName)
    {
        var settings = Server?.ClusterSettings;
        settings?.ServerKeys.Add(element);
        Server?.Admin.SaveClusterSettings(settings, new UserInfo(true));
    }
}
