/*
 * Creates connections for one VMProviderType. It can also start, stop, describe or check
 * credentials directly, with each call taking a VMConnectInfo explicitly.
 */
namespace Selmerel.Core;

public interface IVMProvider
{
    VMProviderType ProviderType { get; }

    IVMConnection CreateConnection(VMConnectInfo connectInfo);

    bool StartInstance(VMConnectInfo connectInfo);

    bool StopInstance(VMConnectInfo connectInfo);

    void CheckForEmptyCredential(VMConnectInfo connectInfo);

    string BuildString(VMConnectInfo connectInfo);

    Amazon.EC2.Model.DescribeInstanceStatusResponse DescribeInstance(VMConnectInfo connectInfo);
}
