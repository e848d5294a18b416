/*
 * Script purposes: create, upgrade, or insert default data.
 */
namespace Selmerel.DataContracts;

public enum ScriptType
{
    Create,
    Upgrade,
    DefaultData
}
