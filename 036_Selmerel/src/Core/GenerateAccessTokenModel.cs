/*
 * Pairs an access token's id with its expiration time; it has no validation.
 */
namespace Selmerel.Core;

public class GenerateAccessTokenModel
{
    public long AccessTokenId { get; set; }
    
    public DateTime Expiration { get; set; }
}
