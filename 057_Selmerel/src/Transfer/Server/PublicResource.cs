/*
 * Defines a fixed set of URL resources and turns them into a matching tree. AuthorizationProvider
 * matches every permission check against this tree under the PortalRole key, whatever the user's
 * roles.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

public static class PublicResource
{
    // Returns a list of resource accessible to the portal role.
    public static SecurableUrlTree GetPublicResourceTree()
    {
        // A new list and a new tree are built on each call; this class keeps no tree between
        // calls.
        var publicResources = GetPublicResources();

        return SecurableUrlTree.Create(publicResources);
    }

    private static List<SecurableResource> GetPublicResources()
    {
        return new List<SecurableResource>
        {
            new SecurableResource
            {
                Description = @"Get the Requested APIs",
                Name = null,
                ResourceType = SecurableResourceType.Url,
                Uri = @"Url://api/auth/getclientpermissions/{Id}?METHOD=Get&PERMISSION=YES"
            },
            new SecurableResource
            {
                Description = @"Request the subscription",
                Name = null,
                ResourceType = SecurableResourceType.Url,
                Uri = @"Url://api/auth/requestapiproduct?METHOD=Post&PERMISSION=YES"
            },
            new SecurableResource
            {
                Description = @"View the resources accessible to a Client Role.",
                Name = null,
                ResourceType = SecurableResourceType.Url,
                Uri = @"Url://api/auth/ClientRoles?METHOD=Get&PERMISSION=YES"
            },
            new SecurableResource
            {
                Description = @"Get Access Tokens of User",
                Name = null,
                ResourceType = SecurableResourceType.Url,
                Uri = @"Url://api/GetAccessTokens/{userId}?METHOD=Get&PERMISSION=YES"
            },
            new SecurableResource
            {
                Description = @"Save Access Token.",
                Name = null,
                ResourceType = SecurableResourceType.Url,
                Uri = @"Url://api/SaveAccessToken?METHOD=Post&PERMISSION=YES"
            },
            new SecurableResource
            {
                Description = @"Delete Access Token.",
                Name = null,
                ResourceType = SecurableResourceType.Url,
                Uri = @"Url://api/DeleteAccessToken/{accessTokenId}?METHOD=Delete&PERMISSION=YES"
            },
            new SecurableResource
            {
                Description = @"Generate Access Token for a user.",
                Name = null,
                ResourceType = SecurableResourceType.Url,
                Uri = @"Url://api/account/GenerateAccessToken?METHOD=Post&PERMISSION=YES"
            },
            new SecurableResource
            {
                Description = @"Get cloud file connection of the tenant.",
                Name = null,
                ResourceType = SecurableResourceType.Url,
                Uri = @"Url://api/GetCloudFileConnection?METHOD=Get&PERMISSION=YES"
            }
        };
    }

}
