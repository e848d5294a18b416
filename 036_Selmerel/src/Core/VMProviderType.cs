namespace Selmerel.Core
{
    /// <summary>
    /// Explicit values keep stored numbers stable. AmazonEC2 (0) is the default.
    /// </summary>
    public enum VMProviderType
    {
        [EnumDescription("Amazon EC2")]
        AmazonEC2     = 0,
        [EnumDescription("Amazon Serverless")]
        AmazonServerless = 1,
    }
}
