/*
 * SecretKey is the only authentication choice, with an implicit value of 0.
 */
namespace Selmerel.Core
{
    public enum VMAuthenticationType
    {
        [EnumDescription("Secret Key")]
        SecretKey  
    }
}
