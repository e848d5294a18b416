/*
 * Empty base type through which algorithm-specific configurations are passed to Configure.
 */
namespace EncryptionUtility.Configs
{
    public class EncryptionConfigBase
    {
    }
}
