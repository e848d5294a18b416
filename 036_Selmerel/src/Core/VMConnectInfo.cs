/*
 * Holds virtual machine connection settings on top of the web connection settings. It maps the
 * chosen provider type to a provider object, which also renders these settings as text.
 */
using System.Xml.Serialization;
using Selmerel.Core.Files;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core;

public class VMConnectInfo : WebConnectInfo
{
    public VMConnectInfo() { }

    /// <summary>
    /// This runs the base parameterless constructor, so base settings not assigned below keep its
    /// defaults, such as a Timeout of 30.
    /// </summary>
    public VMConnectInfo(VMConnectInfo VMInfo)
    {
        IpAddress = VMInfo.IpAddress;
        UserName = VMInfo.UserName;
        Password = VMInfo.Password;
        ProviderType = VMInfo.ProviderType;
        Port = VMInfo.Port;
        Region = VMInfo.Region;
        InstanceId = VMInfo.InstanceId;
        ExecutionRole = VMInfo.ExecutionRole;
        S3OutputDirectory = VMInfo.S3OutputDirectory;
    }

    [Parameterize(24)]
    public VMProviderType ProviderType { get; set; }

    [Parameterize(25)]
    public VMAuthenticationType AuthType { get; set; }

    public string IpAddress { get; set; } = string.Empty;

    [Parameterize(26)]
    public EncryptedString InstanceId { get; set; } = new EncryptedString();

    [Parameterize(27)]
    public string Region { get; set; } = string.Empty;

    [Parameterize(28)]
    public EncryptedString ExecutionRole { get; set; } = new EncryptedString();

    [Parameterize(29)]
    public string S3OutputDirectory { get; set; } = string.Empty;

    /// <summary>
    /// Creates a new provider on each call. Any provider type other than the two checked raises
    /// CPException.
    /// </summary>
    public IVMProvider GetProvider()
    {
        if (ProviderType == VMProviderType.AmazonEC2)
        {
            return new VMProviderAmazonEC2();
        }
        else if (ProviderType == VMProviderType.AmazonServerless)
        {
            return new VMProviderAmazonServerless();
        }

        throw new CPException(string.Format(Messages.UnsupportedProviderP0.Text, ProviderType));
    }

    public override string ToString()
    {
        // The text comes from the provider, so ToString throws for unsupported provider types.
        return GetProvider().BuildString(this);
    }
}
