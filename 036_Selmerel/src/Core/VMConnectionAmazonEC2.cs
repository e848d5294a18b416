/*
 * Controls one EC2 virtual machine through the AWS SDK. Credentials, region and instance id are
 * read from the connect info when the connection is built. Every SDK call is run synchronously
 * through AsyncHelpers.RunAndResult. Starting first describes the instance and sends a start
 * request only when it is stopped or stopping. Stopping sends its request directly and reports
 * whether the status was OK.
 */
using Amazon;
using Amazon.EC2;
using Amazon.EC2.Model;
using Amazon.Runtime;
using System;
using System.Collections.Generic;
using Selmerel.Core.Files;

namespace Selmerel.Core
{
    public class VMConnectionAmazonEC2 : VMConnectionBase
    {
        private AmazonEC2Client Ec2Client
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

        private string AwsInstanceId
        {
            get;
            set;
        }

        /// <summary>
        /// Runs once, from the constructor. The region must be an AWS system name such as
        /// us-east-1, which RegionEndpoint.GetBySystemName maps to an endpoint.
        /// </summary>
        private void CreateEc2Client()
        {
            var auth = ConnectInfo.Authentication;
            AwsAccessKey = auth.ConsumerKey.Value;
            AwsSecretKey = auth.ConsumerSecret.Value;
            AwsRegion = ConnectInfo.Region;
            AwsInstanceId = ConnectInfo.InstanceId.Value;
            Ec2Client = new AmazonEC2Client(AwsAccessKey, AwsSecretKey, RegionEndpoint.GetBySystemName(AwsRegion));
        }

        public VMConnectionAmazonEC2(VMConnectInfo info)
            : base(info)
        {
            CreateEc2Client();
        }

        /// <summary>
        /// A successful describe of all instances counts as a working connection. Any failure, such
        /// as bad credentials or region, is rethrown as FSException with the original as the inner
        /// exception.
        /// </summary>
        public override void TestConnection()
        {
            try
            {
                AsyncHelpers.RunAndResult(() => Ec2Client.DescribeInstancesAsync());
            }
            catch (Exception ex)
            {
                throw new FSException(ex.Message, ex);
            }
        }

        public override bool StartInstance()
        {
            string instanceId = AwsInstanceId;

            var describeInstanceRequest = new DescribeInstancesRequest
            {
                InstanceIds = new List<string> { instanceId }
            };
            var describeResponse = AsyncHelpers.RunAndResult(() => Ec2Client.DescribeInstancesAsync(describeInstanceRequest));
            return StartIfInstanceIsStoppedOrStopping(describeResponse);
        }

        /// <summary>
        /// Looks only at the first instance of the first reservation. It returns false when the
        /// response holds no instance. It returns true without any request for every state other
        /// than stopped or stopping, and true after a start request succeeds. An AmazonEC2Exception
        /// from the start request gives false. Other exceptions propagate.
        /// </summary>
        private bool StartIfInstanceIsStoppedOrStopping(DescribeInstancesResponse describeResponse)
        {
            if (describeResponse.Reservations.Count > 0 &&
                    describeResponse.Reservations[0].Instances.Count > 0)
            {
                var instanceStateName = describeResponse
                                           .Reservations[0]
                                           .Instances[0]
                                           .State.Name;

                if (instanceStateName == InstanceStateName.Stopped ||
                    instanceStateName == InstanceStateName.Stopping)
                {
                    try
                    {
                        SendInstanceStartRequest(AwsInstanceId);
                        return true;
                    }
                    catch (AmazonEC2Exception)
                    {
                        return false;
                    }

                }
                else return true;
            }
            else return false;
        }


        /// <summary>
        /// It assumes that VM instance is "Stopped" state;
        /// send power ON command (start command) to the VM.
        /// </summary>
        public void SendInstanceStartRequest(string instanceId)
        {
            var startRequest = new StartInstancesRequest
            {
                InstanceIds = new List<string> { instanceId }
            };
            AsyncHelpers.RunAndResult(() => Ec2Client.StartInstancesAsync(startRequest));
        }

        public override bool StopInstance()
        {
            // Any non-OK status gives false; SDK exceptions are not caught here.
            var response = AsyncHelpers.RunAndResult(() => Ec2Client.StopInstancesAsync(new StopInstancesRequest(new List<string> { AwsInstanceId })));
            if (response.HttpStatusCode == System.Net.HttpStatusCode.OK) return true;
            else return false;
        }

        /// <summary>
        /// The connectInfo argument is ignored, and the status request is sent without an instance
        /// filter, so it is not limited to AwsInstanceId.
        /// </summary>
        public override DescribeInstanceStatusResponse DescribeInstance(VMConnectInfo connectInfo = null)
        {
            return AsyncHelpers.RunAndResult(() => Ec2Client.DescribeInstanceStatusAsync());
        }
    }
}
