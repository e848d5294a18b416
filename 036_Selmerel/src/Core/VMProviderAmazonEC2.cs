/*
 * Creates EC2 connections from connect info and routes start, stop and describe through them. Each
 * call builds a fresh connection, and with it a new EC2 client, before acting.
 */
using Amazon.EC2.Model;

namespace Selmerel.Core
{
    public class VMProviderAmazonEC2 : VMProvider
    {
        public override VMProviderType ProviderType => VMProviderType.AmazonEC2;

        protected override IVMConnection OnCreateConnection(VMConnectInfo connectInfo)
        {
            return new VMConnectionAmazonEC2(connectInfo);
        }

        /// <summary>
        /// The string is only the provider type name, with no instance or region details.
        /// </summary>
        public override string BuildString(VMConnectInfo connectInfo)
        {
            return $"{connectInfo.ProviderType}";
        }

        public override bool StartInstance(VMConnectInfo connectInfo)
        {
            return OnCreateConnection(connectInfo).StartInstance();
        }

        public override bool StopInstance(VMConnectInfo connectInfo)
        {
            return OnCreateConnection(connectInfo).StopInstance();
        }

        public override DescribeInstanceStatusResponse DescribeInstance(VMConnectInfo connectInfo)
        {
            return OnCreateConnection(connectInfo).DescribeInstance(connectInfo);
        }
    }
}
