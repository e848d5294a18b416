/*
 * Data vault surrogate key choices: sequential values or an MD5 hash.
 */
namespace Selmerel.Transfer;

public enum DataVaultSurrogateKeyType
{
    Sequential,
    MD5Hash
}
