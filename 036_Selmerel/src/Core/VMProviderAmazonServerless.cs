/*
 * Creates SageMaker-backed connections for the serverless provider type. Start and stop answer
 * true, and describe returns an empty EC2 status response, all without creating a connection.
 */
using Amazon.EC2.Model;

namespace Selmerel.Core
{
    public class VMProviderAmazonServerless : VMProvider
    {
        public override VMProviderType ProviderType => VMProviderType.AmazonServerless;

        protected override IVMConnection OnCreateConnection(VMConnectInfo connectInfo)
        {
            return new VMConnectionAmazonServerless(connectInfo);
        }

        /// <summary>
        /// As with the EC2 provider, the string holds only the provider type.
        /// </summary>
        public override string BuildString(VMConnectInfo connectInfo)
        {
            return $"{connectInfo.ProviderType}";
        }

        public override bool StartInstance(VMConnectInfo connectInfo)
        {
            return true;
        }

        public override bool StopInstance(VMConnectInfo connectInfo)
        {
            return true;
        }

        public override DescribeInstanceStatusResponse DescribeInstance(VMConnectInfo connectInfo)
        {
            return new DescribeInstanceStatusResponse();
        }
    }
}
