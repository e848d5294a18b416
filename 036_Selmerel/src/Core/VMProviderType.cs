/*
 * Hosting providers with explicit values. No member uses 3, so AWSBedrock is 4 and AWS is 5.
 */
namespace Selmerel.Core
{
    public enum VMProviderType
    {
        [EnumDescription("Amazon EC2")]
        AmazonEC2     = 0,
        [EnumDescription("Amazon Serverless")]
        AmazonServerless = 1,
        [EnumDescription("Sage Maker")]SageMaker = 2,
        [EnumDescription("AWS Bedrock")]AWSBedrock = 4,
        [EnumDescription("AWS")]AWS = 5
    }
}
