/*
 * Abstract bases for virtual machine support. VMConnectionBase keeps the VMConnectInfo it was
 * built with and leaves testing, starting, stopping and describing an instance to subclasses, with
 * Amazon EC2's DescribeInstanceStatusResponse as the description type. VMProvider leaves the same
 * operations abstract. Its CreateConnection dispatches to whichever provider
 * connectInfo.GetProvider returns, which need not be this instance.
 */
using Selmerel.Core.Files;
using Amazon.EC2.Model;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core
{
    public abstract class VMConnectionBase : DisposableBase, IVMConnection
    {
        public VMConnectionBase(VMConnectInfo connectInfo)
        {
            ConnectInfo = connectInfo;
        }

        public VMConnectInfo ConnectInfo { get; }

        public abstract void TestConnection();
        public abstract bool StartInstance();

        public abstract bool StopInstance();
        public abstract DescribeInstanceStatusResponse DescribeInstance(VMConnectInfo connectInfo);
    }

    public abstract class VMProvider : IVMProvider
    {
        public abstract VMProviderType ProviderType { get; }

        protected abstract IVMConnection OnCreateConnection(VMConnectInfo connectInfo);
        public abstract bool StartInstance(VMConnectInfo connectInfo);
        public abstract bool StopInstance(VMConnectInfo connectInfo);
        public abstract DescribeInstanceStatusResponse DescribeInstance(VMConnectInfo connectInfo);

        public IVMConnection CreateConnection(VMConnectInfo connectInfo)
        {
            // The cast requires GetProvider to return a VMProvider; any other IVMProvider
            // implementation raises InvalidCastException here.
            return ((VMProvider)connectInfo.GetProvider()).OnCreateConnection(connectInfo);
        }

        protected VMProvider()
        {
        }

        public virtual void CheckForEmptyCredential(VMConnectInfo connectInfo)
        {
            // ConsumerSecret and ConsumerKey must both have a non-empty Value; if either is null
            // or empty, an FSException with the localized message is thrown.
            if (string.IsNullOrEmpty(connectInfo.Authentication.ConsumerSecret.Value) ||
                string.IsNullOrEmpty(connectInfo.Authentication.ConsumerKey.Value))
            {
                throw new FSException(Messages.PleaseProvideRequiredCredentials.Text);
            }
        }

        public virtual string BuildString(VMConnectInfo connectInfo)
        {
            // Default text is only the ProviderType value formatted as a string; overrides can add
            // more of connectInfo.
            return $"{connectInfo.ProviderType}";
        }
    }
}
