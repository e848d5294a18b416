/*
 * Keeps ASP.NET Core data-protection key XML inside the shared multitenant configuration. Reads
 * wrap its ServerKeys list, and each stored element is appended to that list before the whole
 * configuration is saved through the tenant server.
 */
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Microsoft.AspNetCore.DataProtection.Repositories;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Linq;
using Selmerel.DataContracts;

namespace MultitenantLandlordService.Services
{
    public class LandlordKeyRepository : IXmlRepository
    {
        private ITenantServer _server;

        public LandlordKeyRepository(ITenantServer server)
        {
            _server = server;
        }

        public IReadOnlyCollection<XElement> GetAllElements()
        {
            // ReadOnlyCollection wraps the live list without copying it, so keys stored later also
            // appear through a wrapper handed out earlier.
            return new ReadOnlyCollection<XElement>(JaldaLinContext.MultitenantConfig.ServerKeys);
        }

        public void StoreElement(XElement element, string friendlyName)
        {
            MultitenantConfig config = JaldaLinContext.MultitenantConfig;

            config.ServerKeys.Add(element);

            _server.SaveMultiTenantConfig(config);
        }
    }
}
