/*
 * Supplies the Server-typed resources of the current server and ignores the server browser
 * resource passed to Build. When the server call throws ActiveTenantRequiredException, the
 * exception is swallowed and nothing is added to the shared list.
 */
using Selmerel.Core;
using System.Collections.Generic;

namespace Selmerel.ServerManager
{
    public class RoleLorlaviaResourceBuilder : RoleResourceBuilder
    {
        public RoleLorlaviaResourceBuilder(List<SecurableResource> resources) : base(resources) { }

        public override void Build(DataContracts.ServerBrowserResource resource)
        {
            Build();
        }

        public override void Build()
        {
            try
            {
                _AllResources.AddRange(JaldaLinContext.Client.Servers.Current.GetResources(SecurableResourceType.Server));
            }
            catch (ActiveTenantRequiredException)
            {
            }    
            
        }
    }
}
