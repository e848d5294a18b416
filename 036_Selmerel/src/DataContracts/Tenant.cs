/*
 * Lowercase tenant audience values: consumers, organizations or common.
 */
namespace Selmerel.DataContracts;

public enum Tenant
{
    consumers,
    organizations,
    common
}
