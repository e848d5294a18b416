/*
 * Carries an AWS access key and secret key, both as EncryptedString, together with the region
 * endpoint needed to build an AWS client for that account.
 */
using Amazon;
using Selmerel.Core;

namespace Selmerel.DataContracts.AI.Aws;

public class AWSCreds
{
    public EncryptedString AccessKey { get; set; } = new EncryptedString();
    public EncryptedString SecretKey { get; set; } = new EncryptedString();
    public RegionEndpoint RegionEndpoint { get; set; }

    public AWSCreds(EncryptedString accessKey, EncryptedString secretKey, RegionEndpoint region)
    {
        AccessKey = accessKey;
        SecretKey = secretKey;
        RegionEndpoint = region;
    }
}
