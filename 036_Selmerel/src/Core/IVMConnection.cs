/*
 * Controls one virtual machine; DescribeInstance returns an AWS SDK EC2 instance status response.
 */
namespace Selmerel.Core;

public interface IVMConnection
{
    VMConnectInfo ConnectInfo { get; }

    void TestConnection();

    bool StartInstance();

    bool StopInstance();

    Amazon.EC2.Model.DescribeInstanceStatusResponse DescribeInstance(VMConnectInfo connectInfo);
}
