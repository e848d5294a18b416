/*
 * Connects to Amazon SageMaker using credentials and a region from the connect info, with the
 * client built once in the constructor. Only TestConnection calls the service: it lists notebook
 * instances and rethrows any failure as FSException. Starting and stopping report true, and
 * describing returns an empty EC2 status response, all without any request.
 */
using System;
using Amazon;
using Amazon.Runtime;
using Amazon.SageMaker;
using Amazon.SageMaker.Model;
using Selmerel.Core.Files;

namespace Selmerel.Core
{
    public class VMConnectionAmazonServerless : VMConnectionBase
    {
        private AmazonSageMakerClient SageMakerClient 
        { 
            get; 
            set; 
        }

        private string AwsAccessKey 
        { 
            get; 
            set; 
        }
        
        private string AwsSecretKey 
        { 
            get; 
            set; 
        }
        
        private string AwsRegion 
        { 
            get; 
            set; 
        }

        private void CreateSageMakerClient()
        {
            var auth = ConnectInfo.Authentication;
            AwsAccessKey = auth.ConsumerKey.Value;
            AwsSecretKey = auth.ConsumerSecret.Value;
            AwsRegion = ConnectInfo.Region;
            var credentials = new BasicAWSCredentials(AwsAccessKey, AwsSecretKey);
            SageMakerClient = new AmazonSageMakerClient(credentials, RegionEndpoint.GetBySystemName(AwsRegion));
        }

        public VMConnectionAmazonServerless(VMConnectInfo info)
            : base(info)
        {
            CreateSageMakerClient();
        }

        public override void TestConnection()
        {
            try
            {
                // A default request is enough; reaching the service is what counts, and the listed
                // instances are discarded.
                var request = new ListNotebookInstancesRequest();
                AsyncHelpers.RunAndResult(() => SageMakerClient.ListNotebookInstancesAsync(request));
            }
            catch (Exception ex)
            {
                throw new FSException(ex.Message, ex);
            }
        }

        public override bool StartInstance()
        {
            return true;
        }

        public override bool StopInstance()
        {
            return true;
        }

        /// <summary>
        /// The EC2 response type is required by the overridden signature, even though this
        /// connection holds no EC2 client.
        /// </summary>
        public override Amazon.EC2.Model.DescribeInstanceStatusResponse DescribeInstance(VMConnectInfo connectInfo = null)
        {
            return new Amazon.EC2.Model.DescribeInstanceStatusResponse();
        }
    }
}
