/*
 * Whether an organization runs locally or in the cloud.
 */
namespace Selmerel.DataContracts;

public enum OrganizationType
{
    Local,
    Cloud
}
