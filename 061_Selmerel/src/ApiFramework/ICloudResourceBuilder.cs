/*
 * Produces per-tenant cloud resource names and the default resource group.
 */
using Selmerel.Core.Multitenancy;

namespace Selmerel.ApiFramework;

public interface ICloudResourceBuilder
{
    CloudResourceNames Build(string tenantName);
    ICloudResourceGroup GetDefaultResourceGroup();
}
